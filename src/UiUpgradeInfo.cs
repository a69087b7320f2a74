/*
 * Holds a single Text reference for upgrade information and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiUpgradeInfo : MonoBehaviour {
    public Text text;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
