/*
 * Animates water by scrolling two texture layers in different directions. Awake gives the renderer
 * its own material copy, sets the tiling of both layers to uvScale and picks random unit
 * directions. Update then moves each layer's offset along its direction at uvSpeed. normalScale
 * sets both normal map strengths at once.
 */
using UnityEngine;

namespace BugAcademy
{
    [RequireComponent(typeof(MeshRenderer))]
    public class WaterMaterial : MyMonoBehaviour
    {
        public float normalScale
        {
            set
            {
                material.SetFloat("_DetailNormalMapScale", value);
                material.SetFloat("_BumpScale", value);
            }
        }

        private Material material;
        private Vector2 uv1 = Vector2.zero;
        private Vector2 uv2 = Vector2.zero;

        public float uvSpeed = 0.05f;
        public float uvScale = 1f;

        private Vector2 uv1Vec = Vector2.zero;
        private Vector2 uv2Vec = Vector2.zero;

        private void Awake()
        {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            // The private copy keeps offset changes from reaching other renderers that share the
            // material.
            material = Instantiate(meshRenderer.material);
            meshRenderer.material = material;

            float angle1 = Random.Range(0f, 2f) * Mathf.PI; // full circle random
            uv1Vec = new Vector2(Mathf.Cos(angle1), Mathf.Sin(angle1));
            // The second direction lies 90 to 270 degrees from the first, so the two layers never
            // move the same way.
            float angle2 = angle1 + Random.Range(0.5f, 1.5f) * Mathf.PI;
            uv2Vec = new Vector2(Mathf.Cos(angle2), Mathf.Sin(angle2));

            material.SetTextureScale("_MainTex", new Vector2(uvScale, uvScale));
            material.SetTextureScale("_DetailAlbedoMap", new Vector2(uvScale, uvScale));
        }

        private void Update()
        {
            uv1 += uv1Vec * Time.deltaTime * uvSpeed;
            uv2 += uv2Vec * Time.deltaTime * uvSpeed;
            material.SetTextureOffset("_MainTex", uv1);
            material.SetTextureOffset("_DetailAlbedoMap", uv2);
        }
    }
}
