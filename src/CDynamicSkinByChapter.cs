/*
 * Keeps every live instance in a static list so UpdateAllSkin can give each attached Image the
 * sprite for the current CCanvas chapter; instances join the list in Awake and leave it in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CDynamicSkinByChapter : MonoBehaviour {
    public Sprite[] listSkinByChapter;

    public static List<CDynamicSkinByChapter> listDynamicSkinItem = new List<CDynamicSkinByChapter>();

    public static void UpdateAllSkin()
    {
        for (int i = 0, imax = listDynamicSkinItem.Count; i < imax; ++i)
        {
            listDynamicSkinItem[i].UpdateSkin();
        }
    }

    void Awake()
    {
        listDynamicSkinItem.Add(this);
    }

    void OnDestroy()
    {
        listDynamicSkinItem.Remove(this);
    }

    public void UpdateSkin()
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            // chapterId is 1-based: chapter 3 picks listSkinByChapter[2], and chapters past the
            // end of the array keep the current sprite.
            int chapIndex = CCanvas.instance.chapterId - 1;

            if (chapIndex < listSkinByChapter.Length)
            {
                image.overrideSprite = listSkinByChapter[chapIndex];
            }
        }
    }
}
