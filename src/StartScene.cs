using UnityEngine;
using UnityEngine.UI;

public class StartScene : MonoBehaviour
{

 

	public loading loadingView;


	// Use this for initialization
	void Start()
	{



		PluginManager.Instance.AddNetworkCheckCallBack((msg) =>
		{

			loadingView.gameObject.SetActive(true);
			loadingView.GoToScene("Home");
		});
	}

	// Update is called once per frame
	void Update()
	{

	}
}
