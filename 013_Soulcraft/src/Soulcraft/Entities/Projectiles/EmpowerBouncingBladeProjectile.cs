/*
 * A homing blade that chains from unit to unit. Each Tick it re-aims at the current target. When
 * OnHit strikes that target, it deals damage and knockback plus a stun (empowered) or an
 * interruption, then clears the target. The next Tick calls PickNextTarget, which looks for a unit
 * within maxTargetDistance. When targetList reaches numberOfBounces, or no unit is found, Stop
 * ends the trail and removes the blade from the level.
 */
using System;
using System.Collections.Generic;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;
using Soulcraft.Engine;
using Soulcraft.AttributeModifiers.SpellBuffs;

namespace Soulcraft.Entities.Projectiles
{
	public class EmpowerBouncingBladeProjectile : BaseProjectile
	{
		/// <summary>
		/// Every target chosen so far, in order, including the first. Its count is checked against
		/// numberOfBounces, and its last entry is the unit most recently chosen.
		/// </summary>
		private List<BaseUnit> targetList;

		private float maxTargetDistance;
		private Model projectileModel;

		private BaseUnit currentTarget;

		private int numberOfBounces;

		private bool isEmpower;

		public EmpowerBouncingBladeProjectile(ICaster setCaster,
		                                      Damage firstDamage,
		                                      float maxTargetDistance,
		                                      float projectileSpeed,
		                                      Model projectileModel,
		                                      string trailEffectName,
		                                      string hitEffectName,
		                                      BaseUnit firstTarget,
		                                      bool isEmpower) : base(setCaster,setCaster.Position + Vector.UnitZ,setCaster.Direction,projectileSpeed,500.0f,firstDamage,0.1f,trailEffectName,hitEffectName)
		{
			this.projectileModel = projectileModel;
			this.maxTargetDistance = maxTargetDistance;
			targetList = new List<BaseUnit>();
			if(firstTarget != null)
			{
				targetList.Add(firstTarget);
				this.currentTarget = firstTarget;
			}
			this.isEmpower = isEmpower;
			// targetList already holds the first target, so a normal blade reaches at most 3
			// targets and an empowered one at most 6.
			this.numberOfBounces = this.isEmpower ? 6 : 3;
		}
		
		public override void Tick ()
		{
			// currentTarget is null after OnHit, so a hit, a death or a loss of solidity all lead
			// to a new pick.
			if(currentTarget == null || currentTarget.IsDead || currentTarget.IsSolid == false)
			{
				PickNextTarget();
			}
			
			if(currentTarget != null)
			{
				// Direction is reset every tick before base.Tick moves the blade, so it follows a
				// moving target.
				Vector dir = currentTarget.Position - Position;
				dir.Normalize();
				Direction = dir;
				base.Tick ();
			}
			else
			{
				Stop();
			}
		}
		
		public override void Render ()
		{
			base.Render ();
			if(projectileModel != null)
				projectileModel.Draw(ref DrawMatrix);
		}
		
		
		
		private void PickNextTarget()
		{
			currentTarget = null;
			
			// With the cap reached, currentTarget stays null and the caller's Tick calls Stop.
			if(targetList.Count >= numberOfBounces)
				return;
			
			BaseUnit lastHitTarget = null;			
			BaseUnit repeatedTarget = null;
			
			// The squared radius shrinks each time a closer new unit is found, so the nearest
			// unseen unit wins.
			float currTargetSqrDistance = (maxTargetDistance)*(maxTargetDistance);
			ParentLevel.ForEachEntity2D(delegate(BaseEntity entity) {
				BaseUnit unit = entity as BaseUnit;
				
				//This take care of friend jump	
				if(unit != null && unit != Caster && !unit.IsDead && unit.IsSolid && unit.Team != Caster.Team )				
				{
						// Neutral units are chosen only if they receive friendly fire.
						if(unit.RecieveFriendlyFire == true || unit.Team != UnitTeam.Neutral)
						{
							// Distance is measured in the XY plane, so height differences are
							// ignored.
							Vector entityPos = new Vector(Position.X,Position.Y,0);
							Vector unitPos = new Vector(unit.Position.X,unit.Position.Y,0);
							
							float sqrDistance = (entityPos - unitPos).LengthSquared;
							if(sqrDistance <= currTargetSqrDistance)
							{
								//When Enemy only have 1 unit, then that unit is the same as the current target unit
								if(targetList.Count > 0 && unit == targetList[targetList.Count -1])
								{
									lastHitTarget = unit;
								}
								//The nearest unit in this case will be the current target unit
								else if(targetList.Contains(unit) == false)
								{
									//Found new nearest target
									currentTarget = unit;
									currTargetSqrDistance = sqrDistance;
								}							
								//Another situation, when enemy only have 2 units and one of them already been targeted, then only that unit can be the current target (circle find). Last recourse
								else
								{
									repeatedTarget = unit;
								}
							
							}//if(sqrDistance <=
						}//if(unit != this.Caster..			
					}
				
				return true;
				}, Position, maxTargetDistance);			
			
			// The preference is a new unit first, then an earlier target other than the last, then
			// the last one again. Example: enemies A and B, with A then B already hit. B is the
			// last entry, so it sets lastHitTarget, A sets repeatedTarget, and the blade returns
			// to A.
			if(currentTarget != null)
			{
				targetList.Add(currentTarget);				
			}
			else if(repeatedTarget != null)
			{
				targetList.Add(repeatedTarget);
				currentTarget = repeatedTarget;
			}
			else
			{
				// lastHitTarget may still be null here; null is added to targetList and still counts
				// toward the cap, and the next Tick stops the blade.
				targetList.Add(lastHitTarget);
				currentTarget = lastHitTarget;
			}
		}
		
		private void Stop()
		{		
			// The trail is either fully deactivated or only has its emitters stopped, depending on
			// DeactiveTrailEffectOnHit.
			if(TrailEffect != null)
			{
				if(DeactiveTrailEffectOnHit)
				{
					TrailEffect.Effect.Deactivate();
				}
				else
				{
					TrailEffect.Effect.StopEmitters();
				}
			}			
			if(ParentLevel != null)
				ParentLevel.Remove(this);
		}
		
		/// <summary>
		/// A null hit ends the blade at once. Only the current target is damaged, and any other
		/// unit returns false.
		/// </summary>
		protected override bool OnHit (BaseUnit hitUnit)
		{
			if(hitUnit == null)
			{
				Stop();
				return true;
			}
			if(hitUnit == currentTarget)
			{
				if(HitSoundName != "")
					Sound.Play(HitSoundName);
				
				if(explosionEffectName != "")
					EditorEffect.Activate(explosionEffectName,Position);
				
				currentTarget.TakeDamage(Caster,Damage,true);
				Soulcraft.Skills.SkillHelper.ApplySmallKnockback(Caster,currentTarget,true,false,Direction,true);
				
				// An empowered blade stuns for 2.0 with no caster, and a normal one interrupts for
				// 1.2.
				if(isEmpower)
					new StunningBuff(null,2.0f,"Stun").Activate(currentTarget);
				else
					new InteruptionBuff(Caster,1.2f,"",true).Activate(currentTarget);
				
				// Clearing the target makes the next Tick pick the next bounce.
				currentTarget = null;
				return true;
			}
			return false;
		}
	}
}
