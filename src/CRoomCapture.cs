/*
 * Saves each room's rendered view as a PNG thumbnail inside the project's Assets folder. Every
 * frame, Update hides the cats and cat cameras below this object. Pressing Escape writes one file
 * for each CGenerator found under contentList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class CRoomCapture : MonoBehaviour {

    public Transform contentList;

    void Start () {
	}

    void Update () {
        SetActiveAllCCat(false);
        if (Input.GetKeyUp(KeyCode.Escape))
        {                
            Debug.Log("BACK ********");
            CaptureAllRoom();
        }
    }

    /// <summary>
    /// Breadth-first walk from this transform that sets the active state of every object with a
    /// CCat component or a name containing CameraCat. Children are still visited after their parent
    /// is hidden.
    /// </summary>
    public void SetActiveAllCCat(bool value)
    {
        List<Transform> queue = new List<Transform>();
        queue.Add(this.transform);
        while (queue.Count > 0)
        {
            Transform tr = queue[0];
            queue.RemoveAt(0);
            if (tr.GetComponent<CCat>() != null)
            {
                tr.gameObject.SetActive(value);
            }

            if (tr.name.Contains("CameraCat"))
            {
                tr.gameObject.SetActive(value);
            }
            int len = tr.childCount;
            for (int i = 0; i < len; ++i)
            {
                queue.Add(tr.GetChild(i));
            }
        }
    }

    public void CaptureAllRoom()
    {
        var generators = contentList.GetComponentsInChildren<CGenerator>();
        for (int i = 0, len = generators.Length; i < len; ++i)
        {
            var tex = toTexture2D(generators[i].viewArena.texture as RenderTexture);
            // Files are numbered from 101 in child order, so the third generator writes
            // Room103.png into Assets/Resources/Thumbnails.
            int index = 100 + i + 1;

            if (tex != null)
            {
                Debug.Log("ID = " + index + " -- Saved!");
                byte[] bytes = tex.EncodeToPNG();
                System.IO.File.WriteAllBytes(Application.dataPath + "/../Assets/Resources/Thumbnails/Room" + index + ".png", bytes);
                Destroy(tex);
            }
            else
            {
                Debug.Log("Roomn" + index + " tex2D null!");
            }
        }
    }

    Texture2D toTexture2D(RenderTexture rTex)
    {
        Texture2D tex = new Texture2D(rTex.width, rTex.height, TextureFormat.RGB24, false);
        // ReadPixels copies from the active render texture, so rTex is made active first. RGB24
        // keeps no alpha.
        RenderTexture.active = rTex;
        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        tex.Apply();
        return tex;
    }

}
