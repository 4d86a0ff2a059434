/*
 * Opens a web page when a hyperlink in a TextPic on the same GameObject is clicked, by matching
 * the clicked href name against the name/URL pairs filled in the inspector. The click listener is
 * registered only while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class HrefManager : MonoBehaviour
{

    public System.Collections.Generic.List<HyperLinkDetails> hyperLinkDetails = new System.Collections.Generic.List<HyperLinkDetails>();

    void OnEnable()
    {
        gameObject.GetComponent<UnityEngine.UI.Extensions.TextPic>().onHrefClick.AddListener(OnHrefClick);
    }

    /// <summary>
    /// The listener added in OnEnable is removed on disable.
    /// </summary>
    void OnDisable()
    {
        gameObject.GetComponent<UnityEngine.UI.Extensions.TextPic>().onHrefClick.RemoveListener(OnHrefClick);
    }
    void OnHrefClick(string hrefName)
    {
        Debug.Log("Click on the " + hrefName);

        // Matching is exact and case-sensitive: the first pair with the name wins, later
        // duplicates are ignored, and an unknown name opens nothing.
        for (var i = 0; i < hyperLinkDetails.Count; i++)
        {
            if (hyperLinkDetails[i].hyperlinkName == hrefName)
            {
                Application.OpenURL(hyperLinkDetails[i].hyperlinkURL);
                break;

            }
        }


    }
}

[System.Serializable]
public class HyperLinkDetails
{
    public string hyperlinkName;
    public string hyperlinkURL;
}
