using UnityEngine;

public class AutoDestroyingParticleFx : MonoBehaviour {

    void Start()
    {
        //ensure the particle effect gets deleted after no particles are visible anymore
        ParticleSystem sys = GetComponent<ParticleSystem>();
        // Looping systems never finish, so they are left alive. Others are destroyed after one
        // duration.
        if( !sys.loop )
            Destroy(gameObject, sys.duration);
    }
}
