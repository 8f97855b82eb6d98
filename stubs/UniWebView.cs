// Stand-in for the UniWebView plug-in's web view component. Nothing is shown here: Load records the
// url and reports it loaded (OnLoadComplete with success), Show and Hide set isVisible.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public event LoadCompleteDelegate OnLoadComplete;

    public string url { get; private set; }

    public bool isVisible { get; private set; }

    public void CleanCache()
    {
    }

    public void Load(string url)
    {
        this.url = url;
        if (OnLoadComplete != null)
            OnLoadComplete(this, true, "");
    }

    public void Show()
    {
        isVisible = true;
    }

    public void Hide()
    {
        isVisible = false;
    }
}
