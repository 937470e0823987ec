/*
 * Computes a per-chunk cell limit for moving matter and rejects malformed debris snapshots.
 * ChunkLimit and Validate are independent, and each throws on bad input instead of clamping it.
 */
using System; using System.Collections.Generic; using UnityEngine;
namespace Syvotix.World {
 public static class MovingMatterPolicy { public static int ChunkLimit(int connectedCells, int activeBodies) {
  if (connectedCells < 1 || connectedCells > 4096 || activeBodies < 0) throw new ArgumentOutOfRangeException();
  // Ceiling division, floored at 12: 500 cells with 0 bodies gives d=96, so the quotient is 6 and
  // the limit is 12. With 90 bodies, d=6 and the limit is 84. From 95 bodies up, d=1 and the limit
  // equals the cell count.
  int d = Math.Max(1, 96 - activeBodies); return Math.Max(12, (connectedCells + d - 1) / d); }
  public static void Validate(DebrisState state) { if (state == null || !Finite(state.position) || !Finite(state.velocity) || !float.IsFinite(state.rotation) ||
  !float.IsFinite(state.angularVelocity) || !float.IsFinite(state.health) || state.health <= 0f || state.health > 10000f || state.offsets == null ||
  state.materials == null || state.offsets.Length < 1 || state.offsets.Length > 4096 || state.offsets.Length != state.materials.Length ||
  state.tints != null && state.tints.Length != state.offsets.Length) throw new ArgumentException("Invalid finite moving matter.");
   // The set rejects any repeated offset, so each cell position appears once.
   HashSet<Vector2> seen = new HashSet<Vector2>(); for (int i = 0; i < state.offsets.Length; i++) { Vector2 o = state.offsets[i]; BlockMaterial m = state.materials[i];
    if (!Finite(o) || Mathf.Abs(o.x) > 256f || Mathf.Abs(o.y) > 128f || !seen.Add(o) || !Enum.IsDefined(typeof(BlockMaterial), m) || m == BlockMaterial.Empty || m == BlockMaterial.Bedrock) throw new ArgumentException("Invalid finite moving matter cell.");
    // Tints are optional, but when present every channel must lie in [0,1].
    if (state.tints != null) { Color c = state.tints[i]; if (!float.IsFinite(c.r) || !float.IsFinite(c.g) || !float.IsFinite(c.b) || !float.IsFinite(c.a) || c.r < 0f || c.r > 1f || c.g < 0f || c.g > 1f || c.b < 0f || c.b > 1f || c.a < 0f || c.a > 1f) throw new ArgumentException("Invalid finite moving matter tint."); } } }
  static bool Finite(Vector2 p) => float.IsFinite(p.x) && float.IsFinite(p.y); } }
