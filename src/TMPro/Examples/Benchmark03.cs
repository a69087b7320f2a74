/*
 * In Start, spawns NumberOfNPC objects at the origin, each showing a 96-size yellow "@". They are
 * drawn either as TextMeshPro text or as legacy TextMesh text depending on SpawnType, so the same
 * load can be rendered both ways.
 */
using UnityEngine;


namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour {
        public int SpawnType = 0;
        public int NumberOfNPC = 12;
        public Font TheFont;
            
            
        void Awake () {
        }


        // Use this for initialization
        void Start () {
            for (int i = 0; i < NumberOfNPC; i++) {
                // SpawnType 0 selects TextMeshPro; any other value selects TextMesh, which needs
                // TheFont assigned because both its font and its material are taken from it.
                if (SpawnType ==0) {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro text = go.AddComponent<TextMeshPro>();
                    text.alignment = TextAlignmentOptions.Center;
                    
                    text.fontSize = 96;
                    text.text = "@";
                    text.color = new Color32(255, 255, 0, 255);
    			}
                else 
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh text = go.AddComponent<TextMesh>();
                    // TextMesh draws through its renderer, so the font's material must be set
                    // there as well as the font itself.
                    text.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    text.font = TheFont;
                    text.anchor = TextAnchor.MiddleCenter;
                    text.fontSize = 96;
                    text.color = new Color32(255, 255, 0, 255);
                    
                    text.text = "@";
                }
            }
        }
    }

}
