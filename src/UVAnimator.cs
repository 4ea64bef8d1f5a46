using UnityEngine;

/// <summary>
/// While enabled, scrolls its renderer's texture.
/// </summary>
public class UVAnimator : MonoBehaviour
{
	public Vector2 speed = new Vector2( 0f, 1f );

	void Update()
	{
		renderer.material.mainTextureOffset += speed * Time.deltaTime;
	}
}
