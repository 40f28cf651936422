/*
 * Static targeting and hit-testing helpers for creatures and projectiles, reading the creature
 * lists on Level directly. GetClosestEnemy and YSlopeOfEnemy scan those lists, skipping teammates,
 * dead creatures and, when a heading is given, anything behind along Z. YSlopeOfEnemy passes each
 * candidate to BestYZDiff, which keeps the running best in its ref arguments. TryHitCreature walks
 * the lists in a fixed order, tests each creature with TryHitSphere and hands hits to an optional
 * callback.
 */
using System;
using Microsoft.Xna.Framework;

namespace MasterPiece
{
    class AIHelper
    {
        /// <summary>
        /// Moves curValue toward targetValue by speed units per second and clamps so it never
        /// passes the target; equal values are left alone. For example, from 0 toward 1 at speed
        /// 0.8 over 0.5 seconds gives 0.4, while from 0.9 the same step would reach 1.3 and is
        /// clamped to 1.
        /// </summary>
        public static void AdjustValueByTime(ref float curValue, float targetValue, float seconds, float speed)
        {
            
            if (curValue < targetValue)
            {

                curValue += speed * seconds;
                if (curValue > targetValue)
                    curValue = targetValue;
            }
            else if (curValue > targetValue)
            {

                curValue -= speed * seconds;
                if (curValue < targetValue)
                    curValue = targetValue;
            }
        }

        public static Creature GetClosestEnemy(Vector3 position, float searchRadius, int MyTeam,
            float? direction)
        {
            // Starts at 100 rather than searchRadius, so an enemy 100 or more units away is never
            // returned even when searchRadius is larger.
            float closestDistance = 100.0f;
            float currDist = 0;
            Creature closestCreature = null;
            foreach (Player player in Level.Players)
            {
                if (player.Team == MyTeam || player.Health <= 0)
                    continue;
                // A positive direction drops enemies at lower Z and a negative one drops those at
                // higher Z; enemies at the same Z, or any enemy when direction is 0, pass.
                if (direction != null)
                {
                    if (player.Position.Z < position.Z && direction > 0)
                    {
                        continue;
                    }
                    else if (player.Position.Z > position.Z && direction < 0)
                    {
                        continue;
                    }
                }
                currDist = Vector3.Distance(position, player.Position);
                // Strict less-than keeps the first of equally distant enemies, and players are
                // scanned before toad warriors, so players win ties.
                if (currDist <= searchRadius && currDist < closestDistance)
                {
                    closestDistance = currDist;
                    closestCreature = player;
                }
            }
            foreach (ToadWarrior toadWarrior in Level.ToadWarriors)
            {
                if (toadWarrior.Team == MyTeam || toadWarrior.Health <= 0)
                    continue;
                if (direction != null)
                {
                    if (toadWarrior.Position.Z < position.Z && direction > 0)
                    {
                        continue;
                    }
                    else if (toadWarrior.Position.Z > position.Z && direction < 0)
                    {
                        continue;
                    }
                }
                currDist = Vector3.Distance(position, toadWarrior.Position);
                if (currDist <= searchRadius && currDist < closestDistance)
                {
                    closestDistance = currDist;
                    closestCreature = toadWarrior;
                }
            }
            return closestCreature;
        }
        /// <summary>
        /// A candidate is skipped if it lies behind along Z for the direction, if its X offset is
        /// not strictly below maxXDiff, if it is not strictly nearer in Z than bestZDiff, or if its
        /// Y offset exceeds maxYDiff. Otherwise bestZDiff gets the absolute Z gap and bestYDiff the
        /// signed height of the target above the position.
        /// </summary>
        public static void BestYZDiff(Vector3 target, Vector3 position, int direction,
            float maxYDiff, float maxXDiff, ref float bestZDiff, ref float bestYDiff)
        {
            float zDiff;
            float dist = 0;
            zDiff = target.Z - position.Z;
            if (zDiff > 0 && direction < 0
                || zDiff < 0 && direction > 0)
                return;
            dist = Math.Abs(zDiff);
            if (Math.Abs(target.X - position.X) < maxXDiff && dist < bestZDiff)
            {
                if (Math.Abs(target.Y - position.Y) <= maxYDiff)
                {
                    bestZDiff = dist;
                    bestYDiff = (target.Y - position.Y);
                }
            }
        }
        public static float? YSlopeOfEnemy(int myTeam, int direction, Vector3 position,
            float maxYDiff, float maxXDiff, float maxSlope)
        {
            float slope = 0;
            float bestZ = 100;
            float yDiff = 0;
            // BestYZDiff replaces only on a strictly smaller Z gap, so at equal distance
            // dragonflies beat tortoises, toad warriors and players.
            foreach (DragonFly dragonFly in Level.DragonFlys)
            {
                if (dragonFly.Team != myTeam && dragonFly.Health > 0)
                {
                    BestYZDiff(dragonFly.Position, position, direction, maxYDiff, maxXDiff, ref bestZ, ref yDiff);
                }
            }
            foreach (Tortoise tortoise in Level.Tortoises)
            {
                if (tortoise.Team != myTeam && tortoise.Health > 0)
                {
                    BestYZDiff(tortoise.Position, position, direction, maxYDiff, maxXDiff, ref bestZ, ref yDiff);
                }
            }
            foreach (ToadWarrior toadWarrior in Level.ToadWarriors)
            {
                if (toadWarrior.Team != myTeam && toadWarrior.Health > 0)
                {
                    BestYZDiff(toadWarrior.Position, position, direction, maxYDiff, maxXDiff, ref bestZ, ref yDiff);
                }
            }
            foreach (Player player in Level.Players)
            {
                if (player.Team != myTeam && player.Health > 0)
                {
                    BestYZDiff(player.Position, position, direction, maxYDiff, maxXDiff, ref bestZ, ref yDiff);
                }
            }
            // bestZ starts at 100 and doubles as the "nothing found" marker, so null means no
            // enemy qualified, which callers can tell apart from a level slope of 0.
            if (bestZ < 100)
            {
                // Rise over Z run, clamped to plus or minus maxSlope; yDiff 2 at bestZ 4 gives
                // 0.5, which maxSlope 0.3 turns into 0.3.
                slope = yDiff / bestZ;
                if (Math.Abs(slope) > maxSlope)
                {
                    slope = slope < 0 ? -maxSlope : maxSlope;
                }
                return slope;
            }
            else
                return null;
        }
        /// <summary>
        /// A yRadius of exactly 0 turns off the height test, leaving only the Helper.DistanceVec3XZ
        /// check against radius.
        /// </summary>
        public static bool TryHitTarget(Vector3 target, Vector3 position, float radius, float yRadius)
        {
            if (yRadius != 0)
            {
                return (Helper.DistanceVec3XZ(target, position) <= radius &&
                    Math.Abs(target.Y - position.Y) <= yRadius);
            }
            return Helper.DistanceVec3XZ(target, position) <= radius;
        }

        /// <summary>
        /// With a yRadius, the horizontal test uses only the target's radius, ignoring the other
        /// sphere's, plus a separate height limit; without one it uses a full sphere intersection.
        /// </summary>
        public static bool TryHitSphere(BoundingSphere target, BoundingSphere sphere, float? yRadius)
        {
            if (yRadius != null)
            {
                return (Helper.DistanceVec3XZ(target.Center, sphere.Center) <= target.Radius &&
                    Math.Abs(target.Center.Y - sphere.Center.Y) <= yRadius);
            }
            return target.Intersects(sphere);
        }

        /// <summary>
        /// For checking bullet and club attack damage
        /// </summary>
        /// <param name="dealer">The offending enemy</param>
        /// <param name="sphere">The offending bounding sphere</param>
        /// <param name="friendlyFire">Should it hurt members of the same team?</param>
        /// <param name="yRadius">Is there a limit to the difference in height the object that can be hit</param>
        /// <param name="callback">What happens when the creature is hit?</param>
        public static bool TryHitCreature(
            Creature dealer, bool OnlyOne, BoundingSphere sphere, bool friendlyFire, float? yRadius,
            CreaturHitCallback callback)
        {
            // A null dealer hits nothing, since its team is needed for the friendly-fire test.
            if (dealer == null)
                return false;
            bool hit = false;
            // Each living creature that passes the team test and overlaps goes to the callback;
            // with OnlyOne the first such hit ends the search.
            foreach (DragonFly fly in Level.DragonFlys)
            {
                if ((friendlyFire || fly.Team != dealer.Team) && fly.Health > 0)
                {
                    if (TryHitSphere(fly.BoundingSphere, sphere, yRadius))
                    {
                        if (callback != null)
                            callback(fly, sphere);
                        hit = true;
                        if (OnlyOne)
                            return hit;
                    }
                }
            }
            foreach (Tortoise tort in Level.Tortoises)
            {
                if ((friendlyFire || tort.Team != dealer.Team) && tort.Health > 0)
                {
                    if (TryHitSphere(tort.BoundingSphere, sphere, yRadius))
                    {
                        if (callback != null)
                            callback(tort, sphere);
                        hit = true;
                        if (OnlyOne)
                            return hit;
                    }
                }
            }
            // Toad warriors are only tested for a Player dealer and players only for any other
            // dealer, whatever friendlyFire says.
            if (dealer is Player)
            {
                foreach (ToadWarrior toadWarrior in Level.ToadWarriors)
                {
                    if ((friendlyFire || toadWarrior.Team != dealer.Team) && toadWarrior.Health > 0)
                    {
                        if (TryHitSphere(toadWarrior.BoundingSphere, sphere, yRadius))
                        {
                            if (callback != null)
                                callback(toadWarrior, sphere);
                            hit = true;
                            if (OnlyOne)
                                return hit;
                        }
                    }
                }
            }
            if (!(dealer is Player))
            {
                foreach (Player player in Level.Players)
                {
                    if ((friendlyFire || player.Team != dealer.Team) && player.Health > 0)
                    {
                        if (TryHitSphere(player.BoundingSphere, sphere, yRadius))
                        {
                            if (callback != null)
                                callback(player, sphere);
                            hit = true;
                            if (OnlyOne)
                                return hit;
                        }
                    }
                }
            }
            // True if at least one creature was hit.
            return hit;
        }

        public static Vector3 GetRoamingDirection()
        {
            Vector3 dir = Vector3.Zero;
            return dir;
        }
    }
}
