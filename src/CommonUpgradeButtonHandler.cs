/*
 * Wires the click of every listed button to open the upgrade window. The listeners are registered
 * once, in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommonUpgradeButtonHandler : MonoBehaviour
{
    public List<Button> button;

    public void Start()
    {
        button.ForEach(delegate(Button listedButton)
        {
            listedButton.onClick.AddListener(OnClick);
        });
    }

    private void OnClick()
    {
        UpgradeWindow.Instance.Show();
    }
}
