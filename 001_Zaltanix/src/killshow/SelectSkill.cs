/*
 * Behavior tree action that writes the chosen skill's model into attackModel.selectedSkill. Attack
 * and IsEnemyInRange then read that skill. It always returns Success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;
using System;
using DG.Tweening;
using Time = UnityEngine.Time;

namespace zaltanix.killshow
{    
    [TaskCategory("Killshow")]
    [TaskDescription("Selects the given skill")]
    public class SelectSkill : BehaviorDesigner.Runtime.Tasks.Action
    {
        [Tooltip("Skill to select")]
        public ESkillType skill;

        private AttackController _attackController;

        public override void OnAwake()
        {
            _attackController = Owner.GetComponent<EntityReferences>().attackController;
        }   

        public override TaskStatus OnUpdate()
        {
            AttackModel attackModel = _attackController.model;
            // Takes the entry at the enum's integer value, so skillModels must be ordered by
            // ESkillType value.
            attackModel.selectedSkill =  attackModel.entityModel.skillModels[(int)skill];
           
            return TaskStatus.Success;
        }      
    }
}
