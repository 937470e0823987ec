/*
 * Checks a serializable binding that ties a breaker to a device and a lift. The binding can hold
 * up to 24 grid cells, and each cell must be distinct and non-negative.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Syvotix.Campaign
{
    [Serializable] public sealed class CampaignLiftBreakerDefinition
    {
        public string Id, DeviceId, LiftId;
        public Vector2Int[] ServiceGateCells = Array.Empty<Vector2Int>();
        public void Validate()
        {
            // The length check also rejects a null array, so the loop below can run safely. An
            // empty cell array passes.
            if (string.IsNullOrWhiteSpace(Id) || string.IsNullOrWhiteSpace(DeviceId) || string.IsNullOrWhiteSpace(LiftId)
                || ServiceGateCells == null || ServiceGateCells.Length > 24)
                throw new ArgumentException("Invalid actual lift breaker binding.");
            var seen = new HashSet<Vector2Int>();
            // HashSet.Add returns false for a repeated cell, so the second copy of a cell throws.
            foreach (Vector2Int cell in ServiceGateCells) if (cell.x < 0 || cell.y < 0 || !seen.Add(cell))
                    throw new ArgumentException("Invalid finite service gate cell.");
        }
    }
}
