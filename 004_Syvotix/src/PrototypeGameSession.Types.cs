using System;
using System.Collections.Generic;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix
{
    public sealed partial class PrototypeGameSession : MonoBehaviour
    {
        /// <summary>
        /// Where MenuRow draws: the panel, the next row's top and how the scroll views follow the
        /// focused row.
        /// </summary>
        private struct MenuRowContext
        {
            public GUIStyle menuStyle;
            public float x, y, row, panelWidth, mainViewportHeight, gameplayViewportHeight;
            public bool gameplayScrollOpen, followMainFocus, followGameplayFocus;
        }

        /// <summary>
        /// Candidate enemy spawn points and their slot descriptions, index for index.
        /// </summary>
        private struct EncounterSlotContext
        {
            public List<Vector2> positions;
            public List<MvpEncounterSlot> slots;
        }

        /// <summary>
        /// A hero as a checkpoint or a detached seat keeps it: who, where, and what it carries.
        /// </summary>
        private sealed class HeroState
        {
            public readonly int Slot;
            public readonly PrototypeHero Hero;
            public readonly Vector2 Position;
            public readonly float Health;
            public readonly int[] Charges;
            public readonly int[] UpgradeArmor;

            public HeroState(PrototypeHeroController hero)
            {
                Slot = hero.PlayerIndex;
                Hero = hero.Hero;
                Position = hero.transform.position;
                Health = hero.Health;
                Charges = hero.CaptureChargeState();
                UpgradeArmor = hero.CaptureUpgradeArmor();
            }
        }

        /// <summary>
        /// A living regular enemy at the checkpoint; portal enemies are kept by their portal.
        /// </summary>
        private sealed class EnemyState
        {
            public EnemyArchetype Archetype;
            public Vector2 Position;
            public float Health, Armor;
            public string UserId;
        }

        private sealed class LocalKillNotice
        {
            public string Text;
            public float Until;
        }

        private sealed class PendingSupplyDrop
        {
            public LocalSupplyDrops Kind;
            public Vector2 Position;
            public float At;
            public GameObject Cue;
        }

        /// <summary>
        /// One row of a personal pause menu: its label, what selecting it does, and what left and
        /// right do (null when the row has no value to adjust).
        /// </summary>
        private sealed class PersonalPauseRow
        {
            public readonly string Label;
            public readonly Action Activate;
            public readonly Action<int> Adjust;

            public PersonalPauseRow(string label, Action activate, Action<int> adjust = null)
            {
                Label = label;
                Activate = activate;
                Adjust = adjust;
            }
        }
    }
}
