/*
 * Moves one transform behind a followed target along its own forward axis, easing with SmoothDamp
 * each time Refresh is called. When the followed entity aims, the point shifts toward the aim
 * direction and the distance grows with the selected skill's range.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class SmoothFollowing : MonoBehaviour
    {
        [Header("References")]
        public Transform targetToMove;
        public Transform targetToFollow;

        public EntityModel entityToFollow;

        [Header("Parameters")]
        public float distanceToTarget;
        public float smoothTime;
        public float maxRangeAllow = 15f;
        public float horzintalOffsetPercentaje = 0.2f;
        public float verticalOffsetPercentaje = 0.5f;

        /// <summary>
        /// SmoothDamp velocity carried between Refresh calls.
        /// </summary>
        protected Vector3 m_Velocity = Vector3.zero;

        public void ClearFollow()
        {
            targetToFollow = null;
            entityToFollow = null;
        }

        public void Refresh()
        {
            // Refresh does nothing while any of the three references is missing, for example after
            // ClearFollow.
            if(targetToMove == null || entityToFollow == null || targetToFollow == null)
            {
                return;
            }

            float actualDistanceToTarget = distanceToTarget;

            float range = 1;

            // Uses the first skill's attack, so the entity needs at least one skill.
            SkillModel curSkill = entityToFollow.skillModels[0];
            AttackModel curAttack = curSkill.attack;
            Vector3 direction = curAttack.aiModel.attackDirection;
            Vector3 position = targetToFollow.position;

            //Apply the vertical offset
            //Only if the character is on one of two possible aiming modes
            if (curAttack.moveModel.speedState == ESpeedState.AimWeapon || curAttack.moveModel.speedState == ESpeedState.AimNoWeapon)
            {
                // Range stays 1 when no skill is selected and is capped at maxRangeAllow. With
                // default percentages, distance 10 and range 20: range becomes 15, the point moves
                // 3 units along the aim, and the distance becomes 17.5.
                if(curAttack.selectedSkill != null)
                {
                    range = curAttack.selectedSkill.GetRange();
                }

                range = Mathf.Min(range, maxRangeAllow);
                direction.Normalize();

                position = targetToFollow.position + direction * range * horzintalOffsetPercentaje;
                actualDistanceToTarget = distanceToTarget + (range * verticalOffsetPercentaje);
            }

            Vector3 targetPosition = GetTargetPosition(position, actualDistanceToTarget);

             targetToMove.position = Vector3.SmoothDamp(targetToMove.position, targetPosition, ref m_Velocity, smoothTime);
        }

        /// <summary>
        /// Jumps straight to the base position without aim offsets or smoothing.
        /// </summary>
        public void TeleportToTarget()
        {
            Vector3 targetPosition = GetTargetPosition(targetToFollow.position, distanceToTarget);
            Teleport(targetPosition);
        }

        /// <summary>
        /// Places the mover cameraDistance units behind the given point, along the mover's own
        /// forward axis.
        /// </summary>
        private Vector3 GetTargetPosition(Vector3 followDirection, float cameraDistance)
        {
            return followDirection + targetToMove.forward * -cameraDistance;
        }

        public void Teleport(Vector3 position)
        {
            targetToMove.transform.position = position;
        }
    }
}
