/*
 * Exercises the number and text entry view models through their public members. It checks how a
 * number entry's Value falls back to its Default and how GetValue falls back to zero. It checks
 * that setting a bound or a default marks the entry constricted. It also checks that
 * PropertyChanged for Value fires only when the stored value actually changes.
 */
using System.Collections.Generic;
using ObleNor;
using ObleNor.ViewModel.Input;
using Xunit;

namespace ObleNor.Tests
{
    public class EntryViewModelTests
    {
        [Fact]
        public void NumberValueFallsBackToTheDefaultAndGetValueToZero()
        {
            // A fresh entry has neither a value nor a default, so Value reads null while GetValue
            // yields 0.0.
            var entry = new NumberEntryViewModel("Slope Height");
            Assert.Null(entry.Value);
            Assert.Equal(0.0, entry.GetValue());

            entry.Default = 1.5;
            Assert.Equal(1.5, entry.Value);

            entry.Value = 4.0;
            Assert.Equal(4.0, entry.GetValue());

            // Clearing Value brings back the default of 1.5 rather than zero, because Default is
            // still set.
            entry.Value = null;
            Assert.Equal(1.5, entry.GetValue());
        }

        [Fact]
        public void ABoundOrDefaultConstrictsTheEntry()
        {
            var bounded = new NumberEntryViewModel();
            Assert.False(bounded.IsConstricted);
            bounded.Max = 90;
            Assert.True(bounded.IsConstricted);

            var withDefault = new NumberEntryViewModel();
            var raised = new List<string>();
            withDefault.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            // Even a default of zero counts as a constraint, and setting it also raises Value,
            // since Value reads through to the default.
            withDefault.Default = 0;
            Assert.True(withDefault.IsConstricted);
            Assert.Contains("Value", raised);
        }

        [Fact]
        public void EntryValuesAnnounceValueOnlyWhenTheyChange()
        {
            var number = new NumberEntryViewModel();
            var text = new TextEntryViewModel();
            var raised = new List<string>();
            number.PropertyChanged += (s, e) => raised.Add("number " + e.PropertyName);
            text.PropertyChanged += (s, e) => raised.Add("text " + e.PropertyName);

            number.Value = 2;
            // Assigning an equal value a second time must raise nothing, so the list ends with
            // exactly one Value event per entry.
            number.Value = 2;
            text.Value = "power-2";
            text.Value = "power-2";

            Assert.Equal(new List<string> { "number Value", "text Value" }, raised);
        }
    }
}
