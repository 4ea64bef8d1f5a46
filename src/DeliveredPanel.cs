/*
 * Animates a delivery result panel. Start slides and fades in its named children, fades the whole
 * panel out and destroys it after showTime seconds. setValues, called separately, fills in the
 * four amount texts, gives each text under the texts child a drop shadow, and fades the rows in
 * one after another.
 */
using UnityEngine;

/// <summary>
/// Resembling panel that is shown when a pallet has been delivered successfully
/// </summary>
public class DeliveredPanel : MonoBehaviour
{
    /// <summary>
    /// Total lifetime in seconds. With 3, the closing fade starts at 2.5 s and the object is
    /// destroyed at 3 s.
    /// </summary>
    public float showTime = 3f;
    public Font shadowFont;
    public GUIText basePay;
    public GUIText timeBonus;
    public GUIText damages;
    public GUIText total;
    
    void Start () {
	    this.transform.localPosition = new Vector3(0f,0f,0f);

        // Find looks these children up by name, so renaming one in the prefab makes Find return
        // null and the following .gameObject throw.
        GameObject palletThumb = this.transform.Find("pallet").gameObject;
        GameObject title = this.transform.Find("title").gameObject;
        GameObject bg = this.transform.Find("bg").gameObject;

        // move stuff in
        iTween.FadeFrom(palletThumb, iTween.Hash("alpha", 0.0f, "time", 0.5, "delay", 0.25f));
        iTween.MoveFrom(palletThumb, iTween.Hash("x", 1f, "time", 0.5, "delay", 0.25f, "easeType", "easeOutCubic"));
        iTween.FadeFrom(title, iTween.Hash("alpha", 0.0f, "time", 0.5, "delay", 0.25f));
        iTween.MoveFrom(title, iTween.Hash("x", 0.0f, "time", 0.5, "delay", 0.25f, "easeType", "easeOutCubic"));

        iTween.FadeFrom(bg, iTween.Hash("alpha", 0.0f, "time", 0.5, "delay", 0f));
        // Fades the panel's own object toward alpha 0.05 during the last half second before the
        // Destroy below removes it.
        iTween.FadeTo(this.gameObject, iTween.Hash("alpha", 0.05, "delay", showTime-0.5f, "time", 0.5f));

        Destroy(this.gameObject, showTime);
	}

    public void setValues( int basePayV, int timeBonusV, int damagesV, int totalV)
    {
        basePay.text = "$"+basePayV;
        timeBonus.text = "+ $"+timeBonusV;
        damages.text = "- $"+damagesV;
        total.text = "$"+totalV;

        GameObject textObj = this.transform.Find("texts").gameObject;

        //add font shadow and fade in
        for( int i=0; i<textObj.transform.GetChildCount(); i++ )
        {
            GameObject child = textObj.transform.GetChild(i).gameObject;
            GameObject shadow = (GameObject)GameObject.Instantiate(child, child.transform.position, child.transform.rotation);
            // Parenting the copy to the text rather than to the texts object leaves textObj's
            // child count unchanged, so the loop never visits its own shadows.
            shadow.transform.parent = child.transform;
            // The shadow sits 5 units away along local z and 2 pixels right and 2 pixels down from
            // the original, using shadowFont.
            shadow.transform.Translate(0f,0f,-5f);
            GUIText shadowText = shadow.GetComponent<GUIText>();
            Vector2 offset = shadowText.pixelOffset;
            offset.x += 2f;
            offset.y -= 2f;
            shadowText.pixelOffset = offset;
            shadowText.font = this.shadowFont;
        }

        // fade in
        iTween.FadeFrom(basePay.gameObject, iTween.Hash("alpha", 0f, "time", 0.25, "delay", 0.5f));
        iTween.FadeFrom(timeBonus.gameObject, iTween.Hash("alpha", 0f, "time", 0.25, "delay", 0.75f));
        iTween.FadeFrom(damages.gameObject, iTween.Hash("alpha", 0f, "time", 0.25, "delay", 1.0f));
        iTween.FadeFrom(total.gameObject, iTween.Hash("alpha", 0f, "time", 0.25, "delay", 1.25f));
        iTween.FadeFrom(textObj.transform.Find("lblBase").gameObject, iTween.Hash("alpha", 0f, "time", 0.25, "delay", 0.5f));
        iTween.FadeFrom(textObj.transform.Find("lblTimeBonus").gameObject, iTween.Hash("alpha", 0f, "time", 0.25, "delay", 0.75f));
        iTween.FadeFrom(textObj.transform.Find("lblDamages").gameObject, iTween.Hash("alpha", 0f, "time", 0.25, "delay", 1.0f));
        iTween.FadeFrom(textObj.transform.Find("lblTotal").gameObject, iTween.Hash("alpha", 0f, "time", 0.25, "delay", 1.25f));
    }
}
