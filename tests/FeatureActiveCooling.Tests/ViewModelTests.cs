/*
 * Tests for the active-cooling view model that a new FeatureActiveCooling hands out. They cover
 * its factory values and limits, how editing one fan level re-derives its neighbours' limits and
 * statuses, and how beta and temperature edits convert to and from the schedule resistances. They
 * also cover comparing with and copying from a cloned device model, and serialising the schedule.
 * Each test builds its own instance through NewViewModel, so no test sees another's edits.
 */
using System.Collections.Generic;
using System.Linq;
using FeatureActiveCooling;
using FeatureGenerics.ViewModel;
using Xunit;

namespace FeatureActiveCooling.Tests
{
    public class ViewModelTests
    {
        private static ActiveCoolingViewModel NewViewModel()
        {
            // A fresh feature object per call keeps every test's view model separate; the cast
            // holds for what GetViewModel returns here.
            return (ActiveCoolingViewModel)new FeatureActiveCooling().GetViewModel(1);
        }

        [Fact]
        public void GetViewModel_GivesFactoryDefaultsLimitsAndTemperatures()
        {
            ActiveCoolingViewModel viewModel = NewViewModel();

            // The array follows the Values order: minimum, start and maximum level in percent,
            // then start and maximum resistance.
            Assert.Equal(new[] { 0, 30, 100, 2500, 1000 }, Values(viewModel));
            Assert.Equal(3950, viewModel.BetaValue.Value);
            Assert.Equal(10000, viewModel.ResistanceValue.Value);
            Assert.Equal(60, viewModel.TempSchedule.FanStart);
            Assert.Equal(88, viewModel.TempSchedule.FanMax);
            Assert.Equal(100, viewModel.Schedule.FanStartLevel.Max);
            Assert.Equal((200, 33621), (viewModel.Schedule.RFanStartTemperature.Min, viewModel.Schedule.RFanStartTemperature.Max));
            Assert.Equal((2000, 5000), (viewModel.BetaValue.Min, viewModel.BetaValue.Max));
            Assert.Equal((5000, 50000), (viewModel.ResistanceValue.Min, viewModel.ResistanceValue.Max));
            Assert.True(viewModel.IsValid);
        }

        [Fact]
        public void EditingALevel_RederivesTheNeighbourLimitsAndRaisesPropertyChanges()
        {
            ActiveCoolingViewModel viewModel = NewViewModel();
            var changed = new List<string>();
            // Records every PropertyChanged name, so the test can check which notifications one
            // edit raises and in what order.
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            viewModel.Schedule.FanStartLevel.Value = 40;

            // With minimum 0, start 40 and maximum 100, the start becomes the minimum's upper
            // limit and the maximum's lower limit. The start's own range stays 0 to 100.
            Assert.Equal((0, 40), (viewModel.Schedule.FanMinLevel.Min, viewModel.Schedule.FanMinLevel.Max));
            Assert.Equal((0, 100), (viewModel.Schedule.FanStartLevel.Min, viewModel.Schedule.FanStartLevel.Max));
            Assert.Equal((40, 100), (viewModel.Schedule.FanMaxLevel.Min, viewModel.Schedule.FanMaxLevel.Max));
            // One level edit raises exactly two notifications, Schedule first and then TempValues.
            Assert.Equal(new[] { ActiveCoolingParameters.Schedule, ActiveCoolingParameters.TempValues }, changed);
            Assert.True(viewModel.IsValid);
        }

        [Fact]
        public void MaxLevelBelowStartLevel_IsInvalidRangeAndNotCorrected()
        {
            ActiveCoolingViewModel viewModel = NewViewModel();

            viewModel.Schedule.FanMaxLevel.Value = 20;

            // The defaults give the max no lower limit, so the max becomes the start's limit.
            Assert.Equal(ParameterStatus.Valid, viewModel.Schedule.FanMaxLevel.Status);
            // The start of 30 is now above the maximum of 20, so the start is flagged, and its
            // message quotes the range 0 to 20.
            Assert.Equal(ParameterStatus.InvalidRange, viewModel.Schedule.FanStartLevel.Status);
            Assert.Contains("0 - 20", viewModel.Schedule.FanStartLevel.StatusMessage);
            // A flagged value is left as typed; nothing clamps it back into range.
            Assert.Equal(new[] { 0, 30, 20, 2500, 1000 }, Values(viewModel));
            Assert.False(viewModel.IsValid);
        }

        [Fact]
        public void CorrectingAWrongLevel_MakesTheModelValidAgain()
        {
            ActiveCoolingViewModel viewModel = NewViewModel();
            viewModel.Schedule.FanMinLevel.Value = 20;
            viewModel.Schedule.FanStartLevel.Value = 45;

            // The earlier start edit gave the maximum a lower limit of 45, so 35 marks the maximum
            // invalid here, unlike the start in the previous test.
            viewModel.Schedule.FanMaxLevel.Value = 35;
            Assert.Equal(ParameterStatus.InvalidRange, viewModel.Schedule.FanMaxLevel.Status);
            Assert.Equal(ParameterStatus.Valid, viewModel.Schedule.FanStartLevel.Status);

            viewModel.Schedule.FanMaxLevel.Value = 90;
            AssertAllLevelsValid(viewModel);

            // A minimum of 50 exceeds the start of 45, which makes the whole model invalid.
            viewModel.Schedule.FanMinLevel.Value = 50;
            Assert.False(viewModel.IsValid);

            viewModel.Schedule.FanMinLevel.Value = 20;
            AssertAllLevelsValid(viewModel);
            // Setting the minimum back clears the flags, and the values typed earlier are still in
            // place.
            Assert.Equal(new[] { 20, 45, 90, 2500, 1000 }, Values(viewModel));
        }

        [Fact]
        public void EditingBeta_RecalculatesTemperaturesAndResistanceLimits()
        {
            ActiveCoolingViewModel viewModel = NewViewModel();

            viewModel.BetaValue.Value = 3000;

            // The resistances stay 2500 and 1000 Ohm; only the temperatures shown for them move
            // with the new beta, to 73 and 113.
            Assert.Equal((73, 113), (viewModel.TempSchedule.FanStart, viewModel.TempSchedule.FanMax));
            Assert.Equal((512, 25116), (viewModel.Schedule.RFanMaxTemperature.Min, viewModel.Schedule.RFanMaxTemperature.Max));
        }

        [Fact]
        public void EditingATemperature_SetsTheScheduleResistance()
        {
            ActiveCoolingViewModel viewModel = NewViewModel();

            viewModel.TempSchedule.FanStart = 70;

            // A temperature edit is written back as a resistance in the schedule, and reading the
            // temperature again gives 70.
            Assert.Equal(1760, viewModel.Schedule.RFanStartTemperature.Value);
            Assert.Equal(70, viewModel.TempSchedule.FanStart);
            Assert.True(viewModel.IsValid);
        }

        [Fact]
        public void StartTemperatureAboveMaximum_TakesTheMaximumResistance()
        {
            ActiveCoolingViewModel viewModel = NewViewModel();

            viewModel.TempSchedule.FanStart = 95;

            // The maximum's 88 °C turns back into 992 Ohm, and the start takes that resistance.
            Assert.Equal((992, 992), (viewModel.Schedule.RFanStartTemperature.Value, viewModel.Schedule.RFanMaxTemperature.Value));
            Assert.Equal((88, 88), (viewModel.TempSchedule.FanStart, viewModel.TempSchedule.FanMax));
            Assert.True(viewModel.IsValid);
        }

        [Fact]
        public void CloneAndCopy_CompareWithTheDeviceModelAndTakeItsValues()
        {
            ActiveCoolingViewModel viewModel = NewViewModel();
            // The clone stands in for a model read from the device and starts equal to the view
            // model.
            var fromDevice = (ActiveCoolingViewModelData)viewModel.Clone();
            Assert.True(viewModel.EqualsViewModelFromDevice(fromDevice, true, true));

            fromDevice.Schedule.RFanMaxTemperature.Value = 1500;
            Assert.False(viewModel.EqualsViewModelFromDevice(fromDevice, true, true));
            // Changing the clone leaves the view model's resistance at 1000.
            Assert.Equal(1000, viewModel.Schedule.RFanMaxTemperature.Value);

            viewModel.Copy(fromDevice);
            Assert.True(viewModel.EqualsViewModelFromDevice(fromDevice, true, true));
            // After Copy, the 1500 Ohm maximum reads back as 75 in the temperature schedule.
            Assert.Equal(75, viewModel.TempSchedule.FanMax);
        }

        [Fact]
        public void Report_SerializesTheScheduleAndNamesTheMemoryBanks()
        {
            ActiveCoolingViewModel viewModel = NewViewModel();

            SerializedFeatureItemData serialized = viewModel.Schedule.Serialize();

            // The items come out as strings in the Values order, levels in percent and resistances
            // in Ohm.
            Assert.Equal(new[] { "0", "30", "100", "2500", "1000" }, serialized.ItemValues.Select(item => item.Value));
            Assert.Equal(new[] { "%", "%", "%", "Ohm", "Ohm" }, serialized.ItemValues.Select(item => item.Unit));
            Assert.Contains("FanStartLevel: 30", viewModel.Schedule.ToString());
            Assert.Contains("RFanMaxTemperature: 1000", viewModel.Schedule.ToString());
            // The settings script reads memory banks 201 and 202, in that order.
            Assert.Equal(new ushort[] { 201, 202 }, new FeatureActiveCooling().GetScript("GetSettings", null).UsedMemoryBanks());
        }

        private static void AssertAllLevelsValid(ActiveCoolingViewModel viewModel)
        {
            ActiveCoolingSchedule schedule = viewModel.Schedule;
            // Checks all three level statuses at once and then the model's overall validity.
            Assert.Equal(new[] { ParameterStatus.Valid, ParameterStatus.Valid, ParameterStatus.Valid }, new[] { schedule.FanMinLevel.Status, schedule.FanStartLevel.Status, schedule.FanMaxLevel.Status });
            Assert.True(viewModel.IsValid);
        }

        /// <summary>
        /// Takes the data type, so the view model and its clone can both be read the same way; the
        /// order matches the arrays asserted above.
        /// </summary>
        internal static int[] Values(ActiveCoolingViewModelData model)
        {
            ActiveCoolingSchedule schedule = model.Schedule;
            return new[] { schedule.FanMinLevel.Value, schedule.FanStartLevel.Value, schedule.FanMaxLevel.Value, schedule.RFanStartTemperature.Value, schedule.RFanMaxTemperature.Value };
        }
    }
}
