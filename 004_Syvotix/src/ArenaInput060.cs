/*
 * Holds the input for one arena participant's hero. Network input passes through Submit, which
 * checks ownership, sequence, and value ranges. Button presses from accepted packets are latched
 * until Sample consumes them. Sample serves scripted bot input refreshed every 0.2 seconds, raw
 * local-device input, or the latest network input. That input is dropped after 0.25 seconds of
 * silence, and Sample returns the same result for every caller within a Unity frame.
 */
using Syvotix.Online;
using UnityEngine;

namespace Syvotix
{
    public sealed class ArenaHeroInput060 : MonoBehaviour
    {
        internal Camera LocalCamera;
        internal bool PhysicalLocalDevice;
        internal PrototypeGameSession Session;
        internal Syvotix.Online.ArenaParticipant060 Participant;
        HeroInput latest;
        bool jump, super, build, melee;
        bool interact, drop;
        uint sequence;
        double received;
        HeroInput sampled;
        double nextDecision;
        int frame = -1;
        HeroInput scripted;
        internal void Bind(PrototypeGameSession session, Syvotix.Online.ArenaParticipant060 row)
        {
            Session = session;
            Participant = row;
            PhysicalLocalDevice = false;
            sequence = 0;
            frame = -1;
            latest = default;
            jump = super = build = melee = interact = drop = false;
            // Bot decisions are staggered by seat in sixtieths of a second. Seat 14, for example,
            // first decides 2/60 of a second after binding.
            nextDecision = Time.realtimeSinceStartupAsDouble + row.GlobalSeat % 12 / 60.0;
        }

        internal bool Submit(System.Guid owner, System.Guid lease, long connection, int localSlot, uint life, uint nextSequence, HeroInput input)
        {
            // Input is accepted only while the session owns this component and the registry
            // confirms the seat's life, owner, lease, connection, and local slot.
            if (!Session || !Session.ArenaNativeOwns060(this)) return false;
            if (!Session.ArenaNativeRegistry060.OwnsHumanInput(Participant.GlobalSeat, life, owner, lease, connection, localSlot)) return false;
            // Sequences must be non-zero and strictly increasing. Movement must be within -1 to 1,
            // and aim must be finite with a length at most about 1. Mouse aim is refused.
            if (nextSequence == 0 || nextSequence <= sequence || !float.IsFinite(input.Move) || Mathf.Abs(input.Move) > 1f ||
                !float.IsFinite(input.AimDirection.x) || !float.IsFinite(input.AimDirection.y) || input.AimDirection.sqrMagnitude > 1.01f ||
                input.MouseAim)
                return false;
            // Presses are ORed in rather than replaced, so a press carried by a packet that is
            // superseded before the next Sample still fires once.
            latest = input; jump |= input.JumpPressed; super |= input.SuperPressed; build |= input.BuildPressed;
            melee |= input.MeleePressed; interact |= input.InteractPressed; drop |= input.DropPressed;
            sequence = nextSequence; received = Time.realtimeSinceStartupAsDouble;
            return true;
        }

        internal HeroInput Sample()
        {
            if (!Session || !Session.ArenaNativeOwns060(this)) return default;
            // Every arena context samples its participants exactly once in a Unity frame.
            // This prevents consuming buffered presses before the target reads the same hero.
            if (frame == Time.frameCount) return sampled;
            frame = Time.frameCount;
            // Bot and local-device input is returned as produced, without the latched network
            // presses.
            if (Participant.Kind == ArenaControllerKind060.ScriptedBot)
            {
                if (Time.realtimeSinceStartupAsDouble >= nextDecision)
                {
                    nextDecision = Time.realtimeSinceStartupAsDouble + 0.2;
                    scripted = Session.ArenaScriptedInput060(this);
                }
                sampled = scripted;
                return sampled;
            }
            else if (PhysicalLocalDevice)
            {
                sampled = MvpInput.Read(Participant.LocalSlot);
                return sampled;
            }
            else if (Time.realtimeSinceStartupAsDouble - received > 0.25)
            {
                jump = super = build = melee = interact = drop = false;
                return sampled = default;
            }
            else
            {
                sampled = latest;
            }
            // Mutable intent is converted into a logical-frame pulse exactly once.
            sampled.JumpPressed = jump; sampled.SuperPressed = super; sampled.BuildPressed = build;
            sampled.MeleePressed = melee; sampled.InteractPressed = interact; sampled.DropPressed = drop;
            jump = super = build = melee = interact = drop = false;
            return sampled;
        }
    }

    [DefaultExecutionOrder(10000)]
    public sealed class Audio050PlayerWitness : MonoBehaviour
    {
    }
}
