/*
 * Routes a device toggle to every transport that accepts it and to each lift breaker bound to that
 * device, and holds the serializable snapshot of one transport. The constructor checks every
 * breaker up front, so ApplyDevice can index lifts by LiftId directly. Applying a breaker also
 * tears its service gate cells out of the world as debris.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Syvotix.Campaign;
using Syvotix.World;

namespace Syvotix
{

public sealed class RuntimeCampaignMachineLinks
{
    private readonly BlockWorld world;
    private readonly RuntimeCampaignTransport[] transports;
    private readonly Dictionary<string,ICampaignStoryLift> lifts;
    private readonly CampaignLiftBreakerDefinition[] breakers;
    public RuntimeCampaignMachineLinks(BlockWorld owner,IEnumerable<RuntimeCampaignTransport> bodies,
        IEnumerable<ICampaignStoryLift> liftBodies,
        IEnumerable<CampaignLiftBreakerDefinition> bindings)
    {
        world=owner;transports=(bodies??Array.Empty<RuntimeCampaignTransport>()).ToArray();
        // ToDictionary throws if two lifts share an Id, and the ordinal comparer makes ids
        // case-sensitive.
        lifts=(liftBodies??Array.Empty<ICampaignStoryLift>()).ToDictionary(l=>l.Id,StringComparer.Ordinal);
        breakers=(bindings??Array.Empty<CampaignLiftBreakerDefinition>()).ToArray();
        var ids=new HashSet<string>(StringComparer.Ordinal);
        foreach(var d in breakers)
        {
            d.Validate();
            // Each breaker Id must be unique and must name a registered lift, which keeps the
            // lifts[d.LiftId] lookup in ApplyDevice from failing.
            if(!ids.Add(d.Id)||!lifts.ContainsKey(d.LiftId))
                throw new ArgumentException("Missing/duplicate actual lift breaker target.");
            // Each gate cell must hold breakable matter (not empty, not bedrock, positive health),
            // so detaching it later releases real debris.
            foreach(var cell in d.ServiceGateCells)
                if(world.GetMaterial(cell.x,cell.y)==BlockMaterial.Empty||
                    world.GetMaterial(cell.x,cell.y)==BlockMaterial.Bedrock||
                    world.GetHealth(cell.x,cell.y)<=0f)
                    throw new ArgumentException("Lift service gate lacks finite physical matter.");
        }
    }
    public bool ApplyDevice(string deviceId,bool applied)
    {
        bool matched=false;
        // Every transport is offered the device, not only the first match, and a destroyed Unity
        // object tests false and is skipped.
        foreach(var transport in transports)
            if(transport&&transport.ApplyDevice(deviceId,applied))matched=true;
        foreach(var d in breakers)
            if(d.DeviceId==deviceId)
            {
                matched=true;lifts[d.LiftId].ApplyStoryBreaker(applied);
                // Gate cells are detached only when the breaker is applied, and releasing the
                // breaker does not put them back.
                if(applied)foreach(var cell in d.ServiceGateCells)world.DetachCellAsDebris(cell.x,cell.y);
            }
        return matched;
    }
}


[Serializable] public sealed class CampaignTransportState
{
    public string Id;
    public CampaignTransportDriveState Drive;
    public float[] CellHealth;
    public bool[] CellDetached;
    public Vector2 Position,Velocity;
    public float Rotation,AngularVelocity;
    public int[] DebrisIds;
}
}
