/*
 * Scrolls the assigned material's main texture offset by velocity units per second on each Update,
 * which also runs in the editor; with no material it does nothing.
 */
using UnityEngine;
[ExecuteInEditMode]
public class OffsetMaterial : MonoBehaviour
{
    public Material material;
    public Vector2 velocity;

    private void Update()
    {
        if (material != null)
        {
            Vector2 v = material.mainTextureOffset;
            v.x += velocity.x * Time.deltaTime;
            v.y += velocity.y * Time.deltaTime;
            material.mainTextureOffset = v;
        }
    }
}
