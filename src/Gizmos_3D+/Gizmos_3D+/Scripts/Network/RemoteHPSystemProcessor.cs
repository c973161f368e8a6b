/*
 * Applies a hit to a networked HP system: it rolls damage from the settings, scales it by the hit
 * collider's multiplier and caps it at current hit points. The hit is dropped if no network player
 * matches the performer, or if team damage is off and the teams match. Statistics, the UI
 * achievement and the master damage request are sent only for the local player.
 */
using CyreLor;
using CyreLor.Network;
using UnityEngine;

public class RemoteHPSystemProcessor : HPSystemProcessor
{
    public override void Process(int performerId, Collider collider, Settings parameters, int team)
    {
        Debug.LogWarningFormat(hpSystem, "{0} process: collider: {1}; parameters: {2}; performer: {3}; team: {4}", 
            hpSystem.name, collider.GetName(), parameters.ToString(), performerId, team);
       
        ColliderDependence colliderDependence = null;
        var damageValue = parameters[SettingName.Damage].RandomValue();
        
        // A null collider leaves the type as None and skips the multiplier, but processing
        // continues.
        ColliderType colliderType = ColliderType.None;
        if (collider != null)
        {
            // Only an exact SphereCollider counts as a head hit; any other collider counts as a
            // body hit.
            if (collider.GetType() == typeof(SphereCollider))
            {
                colliderType = ColliderType.Head;
            }
            else
            {
                colliderType = ColliderType.Body; 
            }
            
            if (hpSystem.Dependencies.TryGetValue(collider, out colliderDependence))
            {
                damageValue *= colliderDependence.GetMultiplier(collider);
            }
        } else
        {
            Debug.LogErrorFormat(hpSystem,"{0} collider is null!", hpSystem.name);
        }

        // Example: a roll of 30 with a 2x multiplier gives 60, which is cut to 40 when 40 hit
        // points remain.
        damageValue = Mathf.Min(damageValue, hitPoints.current);
        
        INetPlayer player = ExtensionsBase.Instance<IMaster>(StaticType.Master).GetPlayerByOwnerID(performerId);
        if (player == null)
        {
            Debug.LogErrorFormat(hpSystem, "{0} nwPlayer is null! PeformerId: {1}", hpSystem.name, performerId);
            return;
        }
        
        if (!ExtensionsBase.Instance<IMaster>(StaticType.Master).TeamDamage && player.TeamID == hpSystem.Team)
        {
            Debug.LogErrorFormat(hpSystem, "{0} nwPlayer.TeamID == hpSystem.Team! Team: {1}", hpSystem.name, hpSystem.Team);
            return;
        }
        
        if (player.IsMine)
        {
            if (damageValue > 0)
            {
                ExtensionsBase.Instance(StaticType.Statistics).Reaction(CyreLor.Message.StatisticUpdate, StatisticParameter.Damage, damageValue, true);
                ExtensionsBase.Instance(StaticType.Statistics).Reaction(CyreLor.Message.StatisticUpdate, StatisticParameter.Hits, 1f, true);
                ExtensionsBase.Instance(StaticType.UI).Reaction(CyreLor.Message.BattleAchieveRequest, "iHit", (int) damageValue);
            }
        }

        hpSystem.Event(CyreLor.Message.Hit, hitPoints.Clone(), player.Transform);
        
        // Only the performer's owning client sends the damage request, using the capped value and
        // the collider type found above.
        if (player.IsMine)
        {
            ExtensionsBase.Instance<IMaster>(StaticType.Master).Damage(performerId, hpSystem.ViewID, damageValue, colliderType);
        }
    }
}
