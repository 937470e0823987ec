/*
 * A buried trap that sleeps until a living hero digs close to its point. It then shows a flashing
 * warning and, after a windup scaled by difficulty, either drops roof cells above the warning as
 * debris or spawns parasites beside the point. Update drives this once and then sets spent. Create
 * fills the session, point, depth and warning fields that every other member reads. Capture and
 * Restore carry only the spent flag and the remaining windup.
 */
using System.Linq;
using UnityEngine;
using Syvotix.World;
using Syvotix.Progression;

namespace Syvotix
{
    public sealed class UndergroundAmbush : MonoBehaviour
    {
        private PrototypeGameSession session; private Vector2 center; private int surfaceY; private bool rockfall;
        private float wakeAt; private bool spent; private SpriteRenderer warning;
        public bool WarningActive => wakeAt > 0f && !spent;
        public bool Spent => spent;

        public bool TryVisibleRockfallWarning(out Rect columns, out Vector2 cue, out float seconds)
        {
            columns = default; cue = default; seconds = 0f;
            // Reports an area only while a rockfall warning is showing. It scans the same three
            // columns as DropRoof, taking the first block above the cue in each column that is
            // neither empty nor reinforced concrete.
            if (!rockfall || !WarningActive || warning == null || !warning.enabled ||
                session == null || session.World == null) return false;
            cue = warning.transform.position;
            seconds = Mathf.Max(0f, wakeAt - Time.time);
            int x = Mathf.FloorToInt(cue.x); int surface = Mathf.FloorToInt(cue.y);
            int minY = int.MaxValue; int maxY = int.MinValue;
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int y = surface + 1; y < surfaceY; y++)
                {
                    // Leaving the world or reaching reinforced concrete ends that column with
                    // nothing to fall.
                    if (!session.World.Contains(x + dx, y)) break;
                    var m = session.World.GetMaterial(x + dx, y);
                    if (m == BlockMaterial.Empty) continue;
                    if (m == BlockMaterial.ReinforcedConcrete) break;
                    minY = Mathf.Min(minY, y); maxY = Mathf.Max(maxY, y + 1);
                    break;
                }
            }
            if (minY == int.MaxValue) return false;
            // For cue x 10 with blocks found at rows 7 and 9, the area spans x 9..12 and y 7..10.
            columns = Rect.MinMaxRect(x - 1f, minY, x + 2f, maxY);
            return true;
        }
        public static UndergroundAmbush Create(PrototypeGameSession game, Transform parent, Vector2 point, int surface, bool fallingRocks)
        {
            var go = new GameObject(fallingRocks ? "Sleeping underground rockfall" : "Sleeping parasite nest"); go.transform.SetParent(parent, false); go.transform.position = point;
            var trap = go.AddComponent<UndergroundAmbush>(); trap.session = game; trap.center = point; trap.surfaceY = surface; trap.rockfall = fallingRocks;
            var markerObject = new GameObject("Underground warning"); markerObject.transform.SetParent(go.transform, false); trap.warning = markerObject.AddComponent<SpriteRenderer>(); trap.warning.sprite = CombatPixelArt.Warning(); trap.warning.sortingOrder = 13; trap.warning.enabled = false;
            return trap;
        }
        /// <summary>
        /// Packs spent as 1 or 0 in x and the remaining windup seconds in y, where -1 means the
        /// trap is not yet armed.
        /// </summary>
        public Vector2 Capture() => new Vector2(spent ? 1f : 0f, wakeAt > 0f ? Mathf.Max(0f, wakeAt - Time.time) : -1f);
        /// <summary>
        /// An armed trap gets back at least 0.1 seconds of windup, so it cannot fire on the frame
        /// it is restored.
        /// </summary>
        public void Restore(Vector2 state) { spent = state.x > 0f; wakeAt = state.y >= 0f ? Time.time + Mathf.Max(.1f, state.y) : 0f; warning.enabled = WarningActive; }

        private bool ExcavatedNear(PrototypeHeroController hero)
        {
            // The hero must be at least two rows below surface level and within three units of the
            // trap point, with its own cell and the cell above both open.
            if (!hero.Alive || hero.Body.position.y > surfaceY - 2 || Vector2.Distance(hero.Body.position, center) > 3f) return false;
            int x = Mathf.FloorToInt(hero.Body.position.x), y = Mathf.FloorToInt(hero.Body.position.y);
            return !session.World.IsSolid(x, y) && !session.World.IsSolid(x, y + 1);
        }
        private void Update()
        {
            if (session == null || !session.Playing || spent) return;
            var hero = PrototypeActor.All.OfType<PrototypeHeroController>().FirstOrDefault(ExcavatedNear);
            // A hero is needed only to arm the trap; once armed, the windup runs out even if the
            // hero leaves.
            if (wakeAt == 0f)
            {
                if (hero == null) return;
                // A windup multiplier of 1 gives 1.3 seconds. The warning sits one unit above the
                // hero, and DropRoof later reads that position.
                wakeAt = Time.time + 1.3f * session.EffectiveDifficultyProfile.WindupMultiplier; warning.enabled = true; warning.transform.position = hero.Body.position + Vector2.up;
                if (rockfall) session.PlayStoryAction("scree_warning_started"); else session.PlaySfx("enemy_shoot");
                session.Notify(rockfall ? session.Text("ПОТОЛОК ТРЕЩИТ — ОТОЙДИ!", "CEILING CRACKING — MOVE!") : session.Text("ГНЕЗДО ПРОСЫПАЕТСЯ — ШОРОХ ПОД ЗЕМЛЁЙ!", "NEST WAKING — SOMETHING BELOW!"));
            }
            // PingPong of time times six swings the colour from orange to white and back every
            // third of a second.
            warning.color = Color.Lerp(new Color(1f, .45f, .15f), Color.white, Mathf.PingPong(Time.time * 6f, 1f));
            if (Time.time < wakeAt) return;
            spent = true; warning.enabled = false;
            if (rockfall) DropRoof(); else SpawnParasites();
        }
        private void SpawnParasites()
        {
            int count = session.Difficulty == MvpDifficulty.Easy ? 1 : 2;
            // Tries columns one to four cells out, left before right, and spawns at most one
            // parasite per column. A spot needs solid ground below, two open cells, no living
            // actor within 1.2 units and no solid collider in the body box.
            for (int spawned = 0, distance = 1; distance <= 4 && spawned < count; distance++)
            foreach (var side in new[] { -1, 1 })
            {
                int x = Mathf.FloorToInt(center.x) + distance * side;
                for (int y = Mathf.Max(1, Mathf.FloorToInt(center.y) - 2); y <= Mathf.FloorToInt(center.y) + 1 && spawned < count; y++)
                {
                    if (!session.World.Contains(x, y) || !session.World.Contains(x, y + 1) || !session.World.IsSolid(x, y - 1) || session.World.IsSolid(x, y) || session.World.IsSolid(x, y + 1)) continue;
                    var position = new Vector2(x + .5f, y + .28f);
                    if (PrototypeActor.All.Any(a => a != null && a.Alive && Vector2.Distance(a.Body.position, position) < 1.2f)) continue;
                    if (Physics2D.OverlapBoxAll(position, new Vector2(.85f, .45f), 0f).Any(c => !c.isTrigger)) continue;
                    var go = new GameObject("Burrow nest parasite"); go.transform.SetParent(transform.parent, false); go.transform.position = position;
                    go.AddComponent<PrototypeEnemy>().Initialize(session, EnemyArchetype.HeadPest); spawned++; break;
                }
            }
        }
        private void DropRoof()
        {
            bool released = false;
            int x = Mathf.FloorToInt(warning.transform.position.x);
            int y = Mathf.FloorToInt(warning.transform.position.y);
            for (int dx = -1; dx <= 1; dx++)
                for (int ceiling = y + 1; ceiling <= surfaceY - 1; ceiling++)
                {
                    var m = session.World.GetMaterial(x + dx, ceiling);
                    if (m == BlockMaterial.Empty) continue;
                    if (m == BlockMaterial.ReinforcedConcrete) break;
                    session.World.DetachCellAsDebris(x + dx, ceiling); released = true; break;
                }
            if (released) session.PlayStoryAction("scree_mass_released");
        }
    }
}
