using UnityEngine;

public class stepbaoxianmo : StepBase
{
    public Transform richblow;
    public Transform rice1;
    public Transform rice2;   
    // Start is called before the first frame update
    void Start()
    {
        _nextButtonClick += () => {
            richblow.gameObject.SetActive(true);
            rice1.gameObject.SetActive(true);
            rice2.gameObject.SetActive(true);
        };
        
    }
}
