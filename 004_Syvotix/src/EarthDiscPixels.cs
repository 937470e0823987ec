using System;
using Syvotix.Progression;
using UnityEngine;

namespace Syvotix
{
    /// <summary>
    /// How a part of the globe model is meshed: a rounded ellipsoid or a straight box.
    /// </summary>
    public enum EarthModelShape
    {
        Ellipsoid,
        Box
    }

    /// <summary>
    /// The pixel map painted on the Earth disc, in the same inset Plate Carrée projection as the
    /// campaign atlas: sea inside the map inset, land around every campaign region, and a darker
    /// sea ring beyond the inset. Rows are texture rows, bottom-up: row 0 is the south edge.
    /// </summary>
    public static class EarthDiscPixels
    {
        const double LandRadiusDegrees = 9;
        static readonly Color32 Sea = new Color32(38, 86, 128, 255), DeepSea = new Color32(24, 56, 92, 255),
            Land = new Color32(86, 128, 70, 255), Shore = new Color32(170, 156, 104, 255), Ice = new Color32(214, 228, 236, 255);

        public static Color32[] Render(int size)
        {
            if (size < 1) throw new ArgumentOutOfRangeException(nameof(size));
            var pixels = new Color32[size * size];
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                {
                    var uv = new Vector2((x + .5f) / size, 1f - (y + .5f) / size);
                    CampaignGeoProjection.Inverse(uv, out double latitude, out double longitude);
                    Color32 color;
                    if (latitude < -90 || latitude > 90 || longitude < -180 || longitude > 180) color = DeepSea;
                    else if (Math.Abs(latitude) > 80) color = Ice;
                    else
                    {
                        double nearest = double.MaxValue;
                        foreach (var region in CampaignEarthAtlas.Regions)
                        {
                            double dLat = latitude - region.Latitude, dLon = longitude - region.Longitude;
                            nearest = Math.Min(nearest, Math.Sqrt(dLat * dLat + dLon * dLon));
                        }
                        color = nearest < LandRadiusDegrees - 1.5 ? Land : nearest < LandRadiusDegrees ? Shore : Sea;
                    }
                    pixels[y * size + x] = color;
                }
            return pixels;
        }
    }
}
