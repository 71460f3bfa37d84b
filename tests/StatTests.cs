/*
 * Stat values are checked through GetCurrentValue and GetValue after modifiers and linkers are
 * added and removed, and after values are wrapped in max and min locker decorators. Modifiers are
 * made by one shared StatModifierFactory, either directly or parsed from strings.
 */
using System.Collections.Generic;
using UniRx;
using Xunit;
using Zaltanix.RPG.Stats;
using Zaltanix.RPG.Stats.Linking;

namespace Zaltanix.Tests
{
    public class StatTests
    {
        private readonly StatModifierFactory _factory = new StatModifierFactory();

        [Fact]
        public void ModifiersStackOnTheirLayersAndComeOffAgain()
        {
            var hp = new Stat(StatType.HP, 100);
            var equipment = _factory.CreateMultModifier(StatType.HP, "armour", 0.5f, false, EStatValueType.Equipped);
            var potion = _factory.CreateAddModifier(StatType.HP, "potion", 20);

            hp.AddModifier(equipment);
            hp.AddModifier(potion);
            // The armour multiplier works on the Equipped layer: 100 × (1 + 0.5) = 150; the
            // potion's 20 then goes on top for a current value of 170.
            Assert.Equal(150, hp.GetValue(EStatValueType.Equipped));
            Assert.Equal(170, hp.GetCurrentValue());

            hp.DeleteModifier(equipment);
            // Without the armour only the potion remains: 100 + 20 = 120.
            Assert.Equal(120, hp.GetCurrentValue());
            hp.ClearModifiers();
            Assert.Equal(100, hp.GetCurrentValue());
        }

        [Fact]
        public void ParsedModifiersAndLinkersFollowTheirRules()
        {
            var hp = new Stat(StatType.HP, 40);
            // "%50" parses to a 50 percent increase: 40 becomes 60.
            hp.AddModifier(_factory.Parse("%50", StatType.HP, false));
            Assert.Equal(60, hp.GetCurrentValue());
            // An unparseable string gives the shared NullModifier instance rather than a new one.
            Assert.Same(StatModifier.NullModifier, _factory.Parse("*lots", StatType.HP, false));

            var maxHp = new Stat(StatType.MAX_HP, 15);
            var linked = new Stat(StatType.HP, 10);
            linked.AddLinker(new RatioBasedLinker(maxHp, 0.3f));
            Assert.Equal(14, linked.GetCurrentValue());
            linked.ClearLinkers();
            Assert.Equal(10, linked.GetCurrentValue());
        }

        [Fact]
        public void MaxLockerKeepsTheValueUnderTheBaseAndUndoesItsSubstitutes()
        {
            var hp = new MaxStatLockerDecorator(new Stat(StatType.HP, 100));
            var wound = _factory.CreateSubModifier(StatType.HP, "wound", 30);
            var heal = _factory.CreateAddModifier(StatType.HP, "heal", 50);

            hp.AddModifier(wound);
            Assert.Equal(70, hp.GetCurrentValue());
            hp.AddModifier(heal);
            // 70 + 50 would be 120; the locker holds the value at the base of 100.
            Assert.Equal(100, hp.GetCurrentValue());
            hp.DeleteModifier(heal);
            // Removing the heal returns to 70, not 100 − 50, so the locker works out the value
            // again from the modifiers left.
            Assert.Equal(70, hp.GetCurrentValue());
        }

        [Fact]
        public void MinLockerStopsAtItsFloorAndDecreasesAreReported()
        {
            var inner = new Stat(StatType.HP, 20);
            var hp = new MinStatLockerDecorator(inner, 0);
            var seen = new List<float>();
            hp.OnValueDecreased().Subscribe(seen.Add);

            hp.AddModifier(_factory.CreateSubModifier(StatType.HP, "hit", 5));
            hp.AddModifier(_factory.CreateSubModifier(StatType.HP, "blast", 50));
            hp.AddModifier(_factory.CreateAddModifier(StatType.HP, "heal", 8));

            // 20 − 5 = 15, then the blast stops at the floor of 0 instead of −35, and the heal
            // raises 0 to 8; only the two decreases, 15 and 0, are reported.
            Assert.Equal(8, hp.GetCurrentValue());
            Assert.Equal(new List<float> { 15, 0 }, seen);
        }
    }
}
