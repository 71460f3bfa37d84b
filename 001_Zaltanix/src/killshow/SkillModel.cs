using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// A skill of an entity at a level: its static data, its state in a battle (cooldown, charges,
    /// the uses running and the finished ones kept for reuse) and the attack and health models of
    /// its owner. Each template is run by the SkillUseModel class named after it: "explosive_grenade"
    /// by ExplosiveGrenadeCard, "revolver" by RevolverSkill.
    /// </summary>
    public class SkillModel
    {
        private static readonly Dictionary<string, Type> s_UseTypes = new Dictionary<string, Type>();

        private SkillUseModel _referenceSkillUse;

        public SkillStaticModel staticModel { get; private set; }
        public SkillDynamicModel dynamicModel { get; private set; }

        public ESkillType type;
        public AttackModel attack;
        public HealthModel health;

        public ReactiveProperty<float> cooldownLeft = new ReactiveProperty<float>(0f);
        public ReactiveProperty<int> chargesLeft = new ReactiveProperty<int>(0);

        public List<SkillUseModel> skillUses = new List<SkillUseModel>();
        public List<SkillUseModel> freeSkillUses = new List<SkillUseModel>();

        /// <summary>
        /// A tap on the skill's button uses it toward the closest enemy; autoAimTime is when.
        /// </summary>
        public bool doAutoAim;
        public float autoAimTime;

        public SkillModel(SkillStaticModel newStaticModel, SkillDynamicModel newDynamicModel)
        {
            staticModel = newStaticModel;
            dynamicModel = newDynamicModel;
            inputType = Parse(staticModel.input_type, ESkillInputType.NoTarget);
            minimapType = Parse(staticModel.minimap_type, ESkillMinimapType.None);
            chargesLeft.Value = staticModel.charges;
        }

        public string templateId
        {
            get { return dynamicModel.templateId; }
        }

        public int level
        {
            get { return dynamicModel.level; }
        }

        public int skillIndex { get; private set; }

        public ESkillInputType inputType { get; private set; }

        public ESkillMinimapType minimapType { get; private set; }

        public float cooldown
        {
            get { return staticModel.cooldown; }
        }

        public bool requiresCharges
        {
            get { return staticModel.charges > 0; }
        }

        /// <summary>
        /// Skills that keep acting while their input is held.
        /// </summary>
        public bool canBeHeld
        {
            get
            {
                return inputType == ESkillInputType.Weapon || inputType == ESkillInputType.AimAndHold
                    || inputType == ESkillInputType.AimHoldable;
            }
        }

        public void SetSkillIndex(int index)
        {
            skillIndex = index;
        }

        /// <summary>
        /// The stat at this skill's level; levels past the last value take the last one.
        /// </summary>
        public float GetStatValue(int statIndex)
        {
            return GetStatValue(statIndex, level);
        }

        public float GetStatValue(int statIndex, int statLevel)
        {
            float[] values = staticModel.stats_values[statIndex];
            return values[Mathf.Clamp(statLevel, 0, values.Length - 1)];
        }

        public float GetStatValue(ESkillStat stat)
        {
            return GetStatValue((int)stat);
        }

        public float GetRange()
        {
            return GetReferenceSkillUseModel().GetRange();
        }

        /// <summary>
        /// A use that never runs, to ask what the skill does (its range, its stats shown).
        /// </summary>
        public SkillUseModel GetReferenceSkillUseModel()
        {
            if (_referenceSkillUse == null)
            {
                _referenceSkillUse = CreateSkillUse();
            }
            return _referenceSkillUse;
        }

        /// <summary>
        /// A finished use of this skill if one is kept, otherwise a new one.
        /// </summary>
        public SkillUseModel GetOrCreateSkillUse()
        {
            if (freeSkillUses.Count > 0)
            {
                SkillUseModel skillUse = freeSkillUses[freeSkillUses.Count - 1];
                freeSkillUses.RemoveAt(freeSkillUses.Count - 1);
                return skillUse;
            }
            return CreateSkillUse();
        }

        private SkillUseModel CreateSkillUse()
        {
            var skillUse = (SkillUseModel)Activator.CreateInstance(GetUseType(staticModel.id));
            skillUse.skillModel = this;
            return skillUse;
        }

        /// <summary>
        /// "fire_grenade" is run by FireGrenadeCard, or by FireGrenadeSkill.
        /// </summary>
        private static Type GetUseType(string templateId)
        {
            Type useType;
            if (!s_UseTypes.TryGetValue(templateId, out useType))
            {
                string name = string.Empty;
                foreach (string part in templateId.Split('_'))
                {
                    name += part.Length > 0 ? char.ToUpperInvariant(part[0]) + part.Substring(1) : part;
                }
                string prefix = typeof(SkillModel).Namespace + "." + name;
                useType = typeof(SkillModel).Assembly.GetType(prefix + "Card") ?? typeof(SkillModel).Assembly.GetType(prefix + "Skill");
                if (useType == null)
                {
                    throw new ArgumentException("No skill use class for skill " + templateId);
                }
                s_UseTypes[templateId] = useType;
            }
            return useType;
        }

        private static T Parse<T>(string value, T defaultValue) where T : struct
        {
            T parsed;
            return !string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out parsed) ? parsed : defaultValue;
        }
    }
}
