/*
 * Holds the label and count texts of one buff summary row in the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiShopBuffItem : MonoBehaviour {
    public Text itemName;
    public Text number;
    
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
