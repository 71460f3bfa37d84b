/*
 * Static raycast helpers that test what lies along a ground-level line between two points. Each
 * flattens the direction to the horizontal plane, casts a RaycastAll of exactly that length on the
 * given layers, and sorts the hits nearest first before walking them, since RaycastAll returns
 * hits in no guaranteed order. Along the way, walls stop the walk, cover entities are recorded in
 * latestCover, and the first decisive hit sets the result. IsInLineOfSight and HasObstacleOrShield
 * answer opposite questions about the same target, while GetClosestEntity picks the first hit
 * accepted by a callback.
 */
using UnityEngine;
using System;

namespace zaltanix.killshow
{
    public class SkillUtil
    {
        public delegate bool OnIsTargetableEntity(EntityController target);

        /// <summary>
        /// Returns true when nothing on the mask lies on the line, or when the target is reached
        /// before a wall or an EntityReferences with no controller. Colliders without
        /// EntityReferences are skipped. For example, cover hit at 2 and the target at 5 gives
        /// true, with latestCover set to the cover.
        /// </summary>
        public static bool IsInLineOfSight(Vector3 targetPosition, int targetId, Vector3 effectPosition, LayerMask wallLayerMask, out Transform latestCover)
        {
            latestCover = null;

            Vector3 effectDirection = targetPosition - effectPosition;
            effectDirection.y = 0;
            float distance = effectDirection.magnitude;
            // Makes the direction unit length, so the ray is exactly the horizontal distance to
            // the target.
            effectDirection /= distance;

            RaycastHit[] hits = Physics.RaycastAll(effectPosition, effectDirection, distance, wallLayerMask);
            if (hits.Length == 0)
            {
                return true;
            }
            Array.Sort<RaycastHit>(hits, delegate (RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
            bool found = false;
            for (int hitIndex = 0; hitIndex < hits.Length; hitIndex++)
            {
                RaycastHit hit = hits[hitIndex];
                EntityReferences reference = hit.collider.GetComponent<EntityReferences>();
                if (reference != null)
                {
                    EntityController reactiveController = reference.entityController;
                    if (reactiveController != null)
                    {
                        if (reactiveController.model.id == targetId)
                        {
                            found = true;
                            break;
                        }
                        else if (reactiveController.model.type == eEntityType.WALL)
                        {
                            break;
                        }
                        else if (reactiveController.model.type == eEntityType.COVER)
                        {
                            latestCover = reactiveController.realEntityTransform;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Sorts the caller's array in place and returns the first hit whose model is a targetable
        /// type and passes the callback, or null. A wall or a controller-less EntityReferences
        /// stops the search. latestCover is only overwritten when cover is passed, so otherwise the
        /// caller's value stays.
        /// </summary>
        public static EntityController GetClosestEntity(RaycastHit[] hits, ref Transform latestCover, OnIsTargetableEntity targetableCallback)
        {
            Array.Sort<RaycastHit>(hits, delegate (RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
            EntityController closestTarget = null;

            for (int hitIndex = 0; hitIndex < hits.Length; hitIndex++)
            {
                RaycastHit hit = hits[hitIndex];
                EntityReferences reference = hit.collider.GetComponent<EntityReferences>();
                if (reference != null)
                {
                    EntityController reactiveController = reference.entityController;
                    if (reactiveController != null)
                    {
                        if (reactiveController.model.type == eEntityType.WALL)
                        {
                            break;
                        }
                        else if (reactiveController.model.type == eEntityType.COVER)
                        {
                            latestCover = reactiveController.realEntityTransform;
                        }
                        else if (reactiveController.model.IsTargetableType() && targetableCallback(reactiveController))
                        {
                            closestTarget = reactiveController;
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return closestTarget;
        }

        /// <summary>
        /// Returns false when nothing on the mask lies on the line, or when the target is reached
        /// first. An enemy shield, a wall or an ITarget with no controller returns true. Colliders
        /// without ITarget are skipped, and a walk that ends with no decisive hit also returns
        /// true.
        /// </summary>
        public static bool HasObstacleOrShield(Vector3 targetPosition, Vector3 originPosition, int originTeamId, int targetId, LayerMask wallLayerMask, out Transform latestCover)
        {
            latestCover = null;

            Vector3 effectDirection = targetPosition - originPosition;
            effectDirection.y = 0;
            float distance = effectDirection.magnitude;
            effectDirection /= distance;

            RaycastHit[] hits = Physics.RaycastAll(originPosition, effectDirection, distance, wallLayerMask);
            if (hits.Length == 0)
            {
                return false;
            }
            Array.Sort(hits, delegate (RaycastHit a, RaycastHit b) { return a.distance.CompareTo(b.distance); });
            bool found = true;
            for (int hitIndex = 0; hitIndex < hits.Length; hitIndex++)
            {
                RaycastHit hit = hits[hitIndex];

                ITarget target = hit.collider.GetComponent<ITarget>();
                if (target != null)
                {
                    // Only shields of another team block; an own-team shield falls through to the
                    // controller checks like any other target.
                    if (target.type == eEntityType.SHIELD && originTeamId != target.teamId)
                    {
                        break;
                    }

                    EntityController reactiveController = target.entityReferences.entityController;
                    if (reactiveController != null)
                    {
                        if (reactiveController.model.id == targetId)
                        {
                            found = false;
                            break;
                        }
                        else if (reactiveController.model.type == eEntityType.WALL)
                        {
                            break;
                        }
                        else if (reactiveController.model.type == eEntityType.COVER)
                        {
                            latestCover = reactiveController.realEntityTransform;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }

            return found;
        }
    }
}
