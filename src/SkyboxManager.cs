/*
 * Swaps the skybox material and rescales a fixed set of lights for a mood: Awake records each
 * light's starting intensity, and SetSkybox picks material 0, 1 or 2 and scales every light from
 * those recorded values.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkyboxManager : MonoBehaviour {
    public static SkyboxManager Instance;

    public Renderer Skybox;

    public List<Light> Lights = new List<Light>();
    List<float> StoredLightIntensity = new List<float>();

    public List<Material> SkyboxMaterials = new List<Material>();

    public enum SkyboxModes
    {
        Normal,
        Spooky,
        Beach
    }

    void Awake()
    {
        Instance = this;

        // StoredLightIntensity is matched to Lights by index, so Lights must keep the same entries
        // after Awake.
        foreach (Light Light in Lights)
        {
            StoredLightIntensity.Add(Light.intensity);
        }
    }

    public void SetSkybox(SkyboxModes inMode)
    {
        switch (inMode)
        {
            // Normal and any value without its own case use material 0.
            default: //NORMAL
                Skybox.material = SkyboxMaterials[0];
                SetLights(1f);
                break;

            case SkyboxModes.Spooky:
                Skybox.material = SkyboxMaterials[1];
                SetLights(0.6f);
                break;

            case SkyboxModes.Beach:
                Skybox.material = SkyboxMaterials[2];
                SetLights(1f);
                break;
        }
    }

    void SetLights(float Multiplier)
    {
        for (int i = 0; i < Lights.Count; i++)
        {
            // Scaling from the stored values keeps calls from compounding: Spooky sets 0.6 of the
            // original, and a later Normal returns to 1.
            Lights[i].intensity = StoredLightIntensity[i] * Multiplier;
        }
    }
}
