/*
 * Shows one URL's delay statistics in four text fields, with average and total delays at two
 * decimals, refreshed by the controller on each reply.
 */
using UnityEngine;
using UnityEngine.UI;

public class HttpMessageTestingItem : MonoBehaviour
{
    public Text url;
    public Text preDelay;
    public Text totleDelay;
    public Text count;
    public void UpdateItem(HttpMessageTestingController.Templet data)
    {
        url.text = data.url;
        preDelay.text = data.preDelay.ToString("f2");
        totleDelay.text = data.totleDelay.ToString("f2");
        count.text = data.count.ToString();
    }
}
