/*
 * Builds a 32×32×32 gradient 3D texture in Start and assigns it as the volume mask of the given
 * density volume.
 */
using UnityEngine;

public class FogTexture3DTest : MonoBehaviour
{
    public UnityEngine.Rendering.HighDefinition.DensityVolume DV;

    private Texture3D texture;
    
    // Start is called before the first frame update
    void Start()
    {
        texture = CreateTexture3D(32);
        DV.parameters.volumeMask = texture;
    }

    Texture3D CreateTexture3D(int size)
    {
        var colors = new Color[size * size * size];
        texture = new Texture3D(size, size, size, TextureFormat.Alpha8, true);
        // Maps the index range 0..size-1 onto 0..1; for example, with size 32 the index 31 gives
        // 31/31 = 1.
        float inverseResolution = 1.0f / (size - 1.0f);

        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                for (int z = 0; z < size; z++)
                {
                    Color baseColor = new Color(x * inverseResolution, y * inverseResolution, z * inverseResolution, 1);
                    // Flat index with x varying fastest, then y, then z, which is the order
                    // Texture3D.SetPixels reads.
                    colors[x + (y * size) + (z * size * size)] = baseColor;
                }
            }
        }
        texture.SetPixels(colors);
        // Apply uploads the pixel array to the GPU; SetPixels on its own only changes the CPU
        // copy.
        texture.Apply();

        return texture;
    }
}
