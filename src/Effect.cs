/*
 * Holds shared particle effects in static fields. Load must run once first: it loads the cannon
 * effect material and instantiates three emitter prefabs. After that, the static emit methods
 * spawn particles at given points.
 */
using UnityEngine;

public class Effect
{
    public static ParticleEmitter WaveEffect;
    public static ParticleEmitter ExplosionEffect;
    public static ParticleEmitter WaterCanonEffect;
    public static Material CanonEffectMaterial;

    public void Load()
    {
        CanonEffectMaterial = Resources.Load("Materials/CanonEffect") as Material;
        GameObject EffectObject = Object.Instantiate(Resources.Load("Models/WaveEffect")) as GameObject;
        WaveEffect = EffectObject.GetComponent<ParticleEmitter>();
        GameObject EffectObject2 = Object.Instantiate(Resources.Load("Models/ExplosionEffect")) as GameObject;
        ExplosionEffect = EffectObject2.GetComponent<ParticleEmitter>();
        GameObject EffectObject3 = Object.Instantiate(Resources.Load("Models/WaterCanonEffect")) as GameObject;
        WaterCanonEffect = EffectObject3.GetComponent<ParticleEmitter>();
    }

    public static void WaveEmit(Vector3 Position, int max)
    {
        // Emits max particles at the same point with zero velocity, size 0.6 and energy 0.5.
        for (int i = 0; i < max; i++)
            WaveEffect.Emit(Position, Vector3.zero, 0.6f, 0.5f, Color.white);
        
    }
    public static void WaveDieEmit(Vector2 Position, int max)
    {
        for (int i = 0; i < max; i++)
        {
            // Range yields -0.5 to 0.6 before halving, so each offset falls in -0.25 to 0.3 on x
            // and z.
            Vector3 Offset = new Vector3(Random.Range(-0.5f, 0.6f), 0, Random.Range(-0.5f, 0.6f))/2;
            // Maps the 2D point onto x and z at height 0.01, with energy picked between 1 and 1.5.
            WaveEffect.Emit(new Vector3(Position.x,0.01f,Position.y)+Offset, Vector3.zero, 0.2f, Random.Range(1f,1.5f), Color.white);
        }
    }
    public static void CanonExplosionEmit(Vector3 Position)
    {
        // Emitted 10 units above the given position.
        ExplosionEffect.Emit(Position + new Vector3(0, 10, 0), Vector3.zero, 1f, 0.75f, Color.white);
    }

    public static void CanonWaterEffectEmit(Vector3 Position)
    {
        WaterCanonEffect.Emit(Position, Vector3.zero, 0.5f, 0.5f, Color.white);
    }
}
