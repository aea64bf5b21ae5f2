/*
 * Contract for paged views: reports looping and shows a page by index.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UnityEngine.UI
{
    public interface IPage
    {
        bool PageIsLoop();
        void ShowPage(int index);
    }
}
