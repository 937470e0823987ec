/*
 * Picks a colour multiplier for a block from the region named by the first three characters of a
 * palette ID. Unknown regions and some materials stay white, and see-through materials get a paler
 * tint.
 */
using UnityEngine;

namespace Syvotix.World
{
    public static class WorldRegionalPalette
    {
        public static Color Tint(BlockMaterial material, string paletteId)
        {
            // Empty and bedrock blocks, and a null or empty ID, are untinted.
            if (material == BlockMaterial.Empty || material == BlockMaterial.Bedrock || string.IsNullOrEmpty(paletteId)) return Color.white;
            // Only the prefix matters, so "R05-coast" uses the R05 tint; IDs shorter than three
            // characters match no case and fall to white.
            string id = paletteId.Length >= 3 ? paletteId.Substring(0, 3) : paletteId;
            Color tint;
            switch (id)
            {
                case "R01": tint = new Color(1f, .93f, .84f); break; case "R02": tint = new Color(.87f, .97f, 1f); break;
                case "R03": tint = new Color(1f, .96f, .89f); break; case "R04": tint = new Color(.89f, .98f, 1f); break;
                case "R05": tint = new Color(1f, .92f, .96f); break; case "R06": tint = new Color(1f, .96f, .82f); break;
                case "R07": tint = new Color(.94f, 1f, .9f); break; case "R08": tint = new Color(1f, .92f, .87f); break;
                case "R09": tint = new Color(.92f, 1f, .9f); break; case "R10": tint = new Color(1f, .97f, .88f); break;
                case "R11": tint = new Color(1f, .95f, .92f); break; case "R12": tint = new Color(1f, .95f, .89f); break;
                case "R13": tint = new Color(.88f, .98f, 1f); break; case "R14": tint = new Color(.88f, .96f, 1f); break;
                case "R15": tint = new Color(.91f, .96f, 1f); break; case "R16": tint = new Color(1f, .95f, .87f); break;
                case "R17": tint = new Color(.94f, .98f, 1f); break; case "R18": tint = new Color(.89f, .96f, 1f); break;
                case "R19": tint = new Color(.94f, .98f, .93f); break; case "R20": tint = new Color(1f, .97f, .85f); break;
                case "R21": tint = new Color(1f, .94f, .96f); break; case "R22": tint = new Color(.93f, .97f, 1f); break;
                case "R23": tint = new Color(.91f, .94f, 1f); break;
                default: return Color.white;
            }
            // Glass, ice and snow take the tint halfway to white: R02 (.87, .97, 1) becomes (.935,
            // .985, 1). Alpha is 1 in both results.
            bool translucent = material == BlockMaterial.Glass || material == BlockMaterial.Ice || material == BlockMaterial.Snow;
            return translucent ? new Color((1f + tint.r) * .5f, (1f + tint.g) * .5f, (1f + tint.b) * .5f, 1f) : tint;
        }
    }
}
