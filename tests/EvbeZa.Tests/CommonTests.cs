/*
 * Covers the shared helpers: change notification named by a lambda expression, a notifying list
 * and a type-filtered view over it, numbering of duplicate names, member resolution from
 * expression trees, unit conversion and German date parsing. Two small nested entity classes serve
 * as test data. Each test builds its own objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.Reflection;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using Xunit;

namespace EvbeZa.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// Name raises PropertyChanged through an expression. Parent raises nothing and only serves
        /// as a member path in the reflection test.
        /// </summary>
        private class Item : AbstractChangeNotifying
        {
            private string name;
            public string Name { get { return name; } set { name = value; OnPropertyChanged(() => Name); } }
            public Item Parent { get; set; }
        }

        /// <summary>
        /// Gives the filtered view a subtype it can select from the base list.
        /// </summary>
        private class Special : Item { }

        [Fact]
        public void ChangeNotificationByExpressionNamesTheProperty()
        {
            var item = new Item();
            var names = new List<string>();
            item.PropertyChanged += (s, e) => names.Add(e.PropertyName);
            item.Name = "a";
            Assert.Equal(new[] { "Name" }, names);
        }

        [Fact]
        public void NotifyingListRaisesEventsAndFilteredViewFollowsBase()
        {
            var list = new NotifyingArrayList<Item>();
            var actions = new List<NotifyCollectionChangedAction>();
            list.CollectionChanged += (s, e) => actions.Add(e.Action);
            var special = new Special();
            list.Add(new Item());
            // The view is created after a plain Item is already in the list. It shows only the
            // Special added later and drops it again when it is removed from the base list.
            using (var view = new FilteredNotifyingList<Special>(list))
            {
                list.Add(special);
                Assert.Equal(new[] { special }, view.Cast<Special>());
                list.Remove(special);
                Assert.Empty(view);
            }
            list.Clear();
            // Clear is reported as one Reset, not one Remove per item. The view's own activity
            // adds no entries here.
            Assert.Equal("Add Add Remove Reset", string.Join(" ", actions));
        }

        [Fact]
        public void NumberSequentiallyTakesTheFirstFreeNumber()
        {
            // Without a clash the name comes back unchanged.
            Assert.Equal("Gen", StringTools.NumberSequentially("Gen", new[] { "Other" }));
            // "Gen" and "Gen (2)" are taken, so the first free number is 3.
            Assert.Equal("Gen (3)", StringTools.NumberSequentially("Gen", new[] { "Gen", "Gen (2)" }));
        }

        [Fact]
        public void ReflectionHelperResolvesMembers()
        {
            Expression<Func<Item, object>> path = x => x.Parent.Name;
            // For a member chain, the last member of the path is returned.
            Assert.Equal("Name", path.ResolveMember());
            Expression<Func<Item, bool>> condition = x => x.Name == "a" && x.Parent != null;
            // The names are sorted, because the test does not rely on the order in which the
            // members are found.
            Assert.Equal(new[] { "Name", "Parent" }, condition.ResolveInvolvedMembers().Select(m => m.Name).OrderBy(n => n));
            // The check matches the open generic base of a closed subtype. An unrelated open
            // generic gives false.
            Assert.True(ReflectionHelper.IsSubclassOfRawGeneric(typeof(NotifyingArrayList<>), typeof(FilteredNotifyingList<Item>)));
            Assert.False(ReflectionHelper.IsSubclassOfRawGeneric(typeof(List<>), typeof(FilteredNotifyingList<Item>)));
        }

        [Fact]
        public void UnitsConvertWithinAndAcrossSystemsAndRejectOtherDimensions()
        {
            var kw = new PowerValue(2500, UnitOfMeasure.Watt).TransformMeasuredValue(UnitOfMeasure.KiloWatt);
            Assert.Equal(2.5, kw.Value, 6);
            // 100 °C is 212 °F.
            Assert.Equal(212, new TemperatureValue(100).Transform(UnitOfMeasure.DegreesFahrenheit).Value, 6);
            // Converting a temperature to a power unit throws instead of returning a value.
            Assert.Throws<UnitOfMeasureException>(() => new TemperatureValue(1).TransformMeasuredValue(UnitOfMeasure.Watt));
        }

        [Fact]
        public void DateTimeToolsParseGermanDates()
        {
            // The format is day.month.year, so "09.10.2005" is 9 October 2005. An impossible date
            // throws FormatException.
            Assert.Equal(new DateTime(2005, 10, 9), "09.10.2005".ParseDE());
            Assert.Throws<FormatException>(() => "2005-13-45".ParseDE());
        }
    }
}
