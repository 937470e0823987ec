/*
 * Draws the grid's water as one dynamic mesh and pushes dynamic bodies that sit in it. Refresh
 * rebuilds a quad for each occupied cell, sized to the cell's fill, but only when the liquid
 * Revision has changed since the last build. ApplyContacts rediscovers dynamic bodies under the
 * world's root every half second and on each call samples a rotating batch of at most 256. Each
 * body gets drag and upward impulses in proportion to how much of its collider is under water.
 * Initialize must run before either method, since it creates the mesh, texture and material that
 * OnDestroy releases.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Syvotix.World
{
    /// <summary>One dynamic z=-0.02 mesh covers every occupied liquid cell.</summary>
    public sealed class WorldLiquidSurface : MonoBehaviour
    {
        private BlockWorld world;
        private Mesh mesh;
        private Material material;
        private Texture2D texture;
        private readonly List<Vector3> vertices = new List<Vector3>();
        private readonly List<Vector2> uv = new List<Vector2>();
        private readonly List<Color> colors = new List<Color>();
        private readonly List<int> triangles = new List<int>();
        private readonly List<Rigidbody2D> contacts = new List<Rigidbody2D>();
        /// <summary>
        /// Time at which the body list is next rebuilt.
        /// </summary>
        private float discoverAt;
        /// <summary>
        /// -1 never matches a Revision, which starts at 0 and only grows, so the first Refresh
        /// always builds.
        /// </summary>
        private int renderedRevision = -1;
        /// <summary>
        /// Index in contacts where the next batch starts.
        /// </summary>
        private int contactCursor;

        public const int MaxContactBodiesPerStep = 256;
        public int ContactBodiesLastStep { get; private set; }

        public void Initialize(BlockWorld owner)
        {
            world = owner;
            // 32-bit indices allow more than 65535 vertices; each cell takes four, so the default
            // cap of 4096 active cells already needs 16384.
            mesh = new Mesh { name = "Bounded water cell surface", indexFormat = IndexFormat.UInt32 };
            mesh.MarkDynamic();
            gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
            MeshRenderer renderer = gameObject.AddComponent<MeshRenderer>();
            texture = new Texture2D(16, 16, TextureFormat.RGBA32, false) { name = "Own 16px water", filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
            Color32[] water = new Color32[16 * 16];
            for (int y = 0; y < 16; y++)
            {
                for (int x = 0; x < 16; x++)
                    water[y * 16 + x] = y == 15 ? new Color32(128, 205, 215, 220) : new Color32(42, (byte)(105 + y), (byte)(134 + y), 180);
            }
            texture.SetPixels32(water);
            texture.Apply();
            material = new Material(Shader.Find("Sprites/Default")) { name = "Syvotix shared water" };
            material.mainTexture = texture;
            renderer.sharedMaterial = material;
            renderer.sortingOrder = 2;
        }

        /// <summary>Rebuilds one quad per occupied cell whenever the liquid revision changes.</summary>
        public void Refresh()
        {
            if (renderedRevision == world.Liquids.Revision)
                return;
            renderedRevision = world.Liquids.Revision;
            vertices.Clear(); uv.Clear(); colors.Clear(); triangles.Clear();
            foreach (int at in world.Liquids.OccupiedIndices())
            {
                int x = at % world.Width, y = at / world.Width;
                // Fill as a fraction of a cell: 8 units gives a quad half a cell high, anchored at
                // the cell's bottom.
                float depth = world.Liquids.GetUnits(x, y) / (float)DiscreteLiquidGrid.UnitsPerFullCell;
                int first = vertices.Count;
                vertices.Add(new Vector3(x, y, -0.02f));
                vertices.Add(new Vector3(x + 1, y, -0.02f));
                vertices.Add(new Vector3(x + 1, y + depth, -0.02f));
                vertices.Add(new Vector3(x, y + depth, -0.02f));
                // V runs only up to depth, so a partly filled cell shows the lower part of the
                // texture unscaled; the top highlight row appears only when depth exceeds 15/16,
                // that is, in a full cell.
                uv.Add(new Vector2(0, 0)); uv.Add(new Vector2(1, 0)); uv.Add(new Vector2(1, depth)); uv.Add(new Vector2(0, depth));
                // A cell with no water above it is the surface and keeps full brightness; covered
                // cells are dimmed.
                Color tint = world.Liquids.GetUnits(x, y + 1) == 0 ? Color.white : new Color(0.75f, 0.84f, 0.87f, 0.9f);
                for (int i = 0; i < 4; i++) colors.Add(tint);
                triangles.AddRange(new[] { first, first + 2, first + 1, first, first + 3, first + 2 });
            }
            mesh.Clear(); mesh.SetVertices(vertices); mesh.SetUVs(0, uv); mesh.SetColors(colors); mesh.SetTriangles(triangles, 0);
            mesh.RecalculateBounds();
        }

        /// <summary>Applies drag and buoyancy impulses to a bounded, rotating batch of immersed dynamic bodies.</summary>
        public void ApplyContacts(float elapsed)
        {
            if (Time.time >= discoverAt)
            {
                discoverAt = Time.time + 0.5f;
                contacts.Clear();
                // Bodies are searched under the world's parent when it has one, otherwise under
                // the world itself.
                Transform root = world.transform.parent ? world.transform.parent : world.transform;
                foreach (Rigidbody2D body in FindObjectsByType<Rigidbody2D>(FindObjectsSortMode.InstanceID))
                    if (body && body.bodyType == RigidbodyType2D.Dynamic && body.transform.IsChildOf(root)) contacts.Add(body);
            }
            ContactBodiesLastStep = 0;
            // With more bodies than one batch, each body is visited only every few calls, so its
            // impulse is scaled up to match; 512 bodies give twice the elapsed time per visit.
            float scale = elapsed * Math.Max(1f, contacts.Count / (float)MaxContactBodiesPerStep);
            for (int step = 0; step < Math.Min(contacts.Count, MaxContactBodiesPerStep); step++)
            {
                Rigidbody2D body = contacts[(contactCursor + step) % contacts.Count];
                if (!body || !body.gameObject.activeInHierarchy) continue;
                Collider2D collider = body.GetComponent<Collider2D>(); if (!collider) collider = body.GetComponentInChildren<Collider2D>();
                if (!collider) continue;
                Bounds bounds = collider.bounds; float immersed = 0;
                for (int i = 0; i < 4; i++)
                {
                    // Four probes on the collider's vertical center line, at 1/8, 3/8, 5/8 and 7/8
                    // of its height, each add a quarter of immersion.
                    Vector2 probe = new Vector2(bounds.center.x, bounds.min.y + bounds.size.y * (i + 0.5f) / 4f);
                    int px = Mathf.FloorToInt(probe.x), py = Mathf.FloorToInt(probe.y);
                    // A probe is submerged when its height inside its cell is below that cell's
                    // water depth; points off the grid read 0 units.
                    if (probe.y - py < world.Liquids.GetUnits(px, py) / (float)DiscreteLiquidGrid.UnitsPerFullCell) immersed += 0.25f;
                }
                if (immersed == 0) continue; ContactBodiesLastStep++;
                // Drag removes velocity in proportion to immersion, but never more than 35% of it
                // per call.
                Vector2 drag = -body.linearVelocity * Mathf.Min(1.8f * immersed * scale, 0.35f) * body.mass;
                // At full immersion this lifts with 18% of the body's weight over the scaled time.
                Vector2 buoyancy = Vector2.up * (Mathf.Abs(Physics2D.gravity.y) * body.gravityScale * body.mass * 0.18f * immersed * scale);
                body.AddForce(drag + buoyancy, ForceMode2D.Impulse);
            }
            // The cursor moves on by the batch size, so the next call continues with the following
            // bodies.
            if (contacts.Count > 0) contactCursor = (contactCursor + Math.Min(contacts.Count, MaxContactBodiesPerStep)) % contacts.Count;
        }

        private void OnDestroy()
        {
            // Destroy is used in play mode and DestroyImmediate otherwise, because Destroy is not
            // allowed in edit mode.
            if (Application.isPlaying) { if (mesh) Destroy(mesh); if (material) Destroy(material); if (texture) Destroy(texture); }
            else { if (mesh) DestroyImmediate(mesh); if (material) DestroyImmediate(material); if (texture) DestroyImmediate(texture); }
        }
    }
}
