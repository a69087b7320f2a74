/*
 * Rating popup that opens this app's store page and hides the tutorial while it is shown.
 */
using UnityEngine;

public class CPopupRating : CPopup {
    public CPopupRating() {
    }

    public void OpenRatingApp() {
        string androidLinkFormat = "http://play.google.com/store/apps/details?id={0}";
        string androidID = "..........";
        string iosLinkFormat = @"itms://itunes.apple.com/us/app/apple-store/{0}?mt=8";
        string url = "http://studio.example";

        // The store link is built by replacing the {0} placeholder with the app's bundle
        // identifier.
        url = androidLinkFormat.Replace("{0}", Application.identifier);

        if (!string.IsNullOrEmpty(url)) {
            Application.OpenURL(url);
        } else {
            Debug.LogWarning("Unable to open URL, invalid OS");
        }
        Close();
    }

    public void CloseClickHandler() {
        Close();
    }

    /// <summary>
    /// Closing restarts the tutorial from the step saved in player data.
    /// </summary>
    public override void SetActive(bool v) {
        base.SetActive(v);
        if (v) {
            CCanvas.instance.popupTutorial.gameObject.SetActive(false);
        } else {
            CCanvas.instance.popupTutorial.StartTutorial();
        }
    }
}
