using UnityEngine;


public class DPIGUITexture : MonoBehaviour 
{
	public float size = 0.05f;
	// Use this for initialization
	void Start () 
	{
		GUITexture texture = GetComponent<GUITexture>();
		float w = texture.pixelInset.width;
		float h = texture.pixelInset.height;
		float aspect = (float)Screen.width/Screen.height;
		float texAspect = w/h;
		
		// Width is divided by screen aspect so the texture keeps its shape. Example: a 200x100
		// inset with size 0.05 on 16:9 gives valH 0.05 and valW ≈ 0.056.
		float valW = texAspect*size/aspect;
		float valH = size;
		
		transform.localScale = new Vector3(valW, valH, 1);
		
	} 
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
