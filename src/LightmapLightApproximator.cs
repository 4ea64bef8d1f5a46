/*
 * Dims a list of lights to match the baked lightmap brightness below some points. Each frame it
 * casts rays from the given transforms, reads the red channel of the lightmap texel each hit lands
 * on, and scales each light's recorded intensity by a smoothed, clamped average. Start records
 * those intensities once, index for index with lights, and Update relies on that alignment.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// script to approximate the lightning color from the lightmap. Works very roughly.
/// </summary>
public class LightmapLightApproximator : MonoBehaviour {
    public List<Light> lights;
    public List<Transform> rayCasterTransforms;
    /// <summary>
    /// Direction of the raycast in world coords
    /// </summary>
    public Vector3 rayDirection = new Vector3(0f, -1f, 0f);
    public float rayMaxDistance = 3f;
    public float avgLight;
    public LayerMask mask = -1;
    public float intensityMultip = 1f;
    /// <summary>
    /// how fast the lightmap intensity fades
    /// </summary>
    public float fadeSpeed = 4f;

    private List<float> _originalIntensities;
    private float _lightmapIntensity = 1f;

    void Start()
    {
        _originalIntensities = new List<float>();
        for( int i=0; i<lights.Count; i++ )
        {
            _originalIntensities.Add(lights[i].intensity);
        }
    }
	// Update is called once per frame
	void Update () {
        this.avgLight = 0;
        float rayCount = 0;
        for (int rayID = 0; rayID < this.rayCasterTransforms.Count; rayID++)
        {
            RaycastHit raycastHit;
            if (Physics.Raycast(
                this.rayCasterTransforms[rayID].transform.position,
                this.rayDirection,
                out raycastHit,
                this.rayMaxDistance,
                this.mask.value))
            {

                MeshCollider meshCollider = raycastHit.collider as MeshCollider;
                Renderer renderer = raycastHit.collider.renderer;
                // Only hits on a MeshCollider whose renderer exists and has lightmapIndex below
                // 250 are sampled. lightmapCoord runs 0 to 1 and is scaled to pixels of the far
                // lightmap.
                if (renderer != null && meshCollider != null && renderer.lightmapIndex < 250)
                {
                    LightmapData lightmapData = LightmapSettings.lightmaps[renderer.lightmapIndex];
                    Texture2D texture = lightmapData.lightmapFar;
                    Vector2 pixelCoord = raycastHit.lightmapCoord;
                    pixelCoord.x *= texture.width;
                    pixelCoord.y *= texture.height;
                    Color pixel = texture.GetPixel((int)pixelCoord.x, (int)pixelCoord.y);
                    this.avgLight += pixel.r;
                    rayCount++;
                }
            }
        }

        // With no valid hit, the lights keep their current intensity. For example, samples 0.6 and
        // 0.4 average 0.5; minus 0.05 gives 0.45, and with intensityMultip 1 the intensity eases
        // toward 0.45 by fadeSpeed times the frame time.
        if( rayCount > 0 )
        {
        this.avgLight/=rayCount;
        this.avgLight -= 0.05f;
        this.avgLight = Mathf.Clamp01(this.avgLight*this.intensityMultip);

        this._lightmapIntensity = Mathf.Lerp(this._lightmapIntensity,this.avgLight,Time.deltaTime*fadeSpeed);

        for(int l=0; l<this.lights.Count; l++)
        {
            this.lights[l].intensity = this._originalIntensities[l]*this._lightmapIntensity;
        }
        }
	}
}
