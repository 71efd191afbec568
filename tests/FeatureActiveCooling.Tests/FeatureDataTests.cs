/*
 * Each test creates a fresh view model and its data handler and uses the handler only as
 * IFileDataHandler, with no script or device, so saving and loading go through FeatureData tables
 * alone. Load starts from the saved defaults, rewrites the Values row and Beta, and loads the
 * result. The tests cover the item names and row contents, the rule that loading gives a validated
 * but uncorrected copy and leaves the model alone, null for a missing item, the error for an
 * invalid save, and the order checks.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Xunit;

namespace FeatureActiveCooling.Tests
{
    public class FeatureDataTests
    {
        private readonly FeatureActiveCooling _plugin = new FeatureActiveCooling();

        private readonly ActiveCoolingViewModel _viewModel;

        private readonly IFileDataHandler _fileDataHandler;

        private readonly List<string> _errors = new List<string>();

        public FeatureDataTests()
        {
            _viewModel = (ActiveCoolingViewModel)_plugin.GetViewModel(1);
            FeatureDataHandlerBase dataHandler = _plugin.GetDataHandler(_viewModel);
            dataHandler.ErrorMessage += (sender, message) => _errors.Add(message);
            _fileDataHandler = (IFileDataHandler)dataHandler;
        }

        [Fact]
        public void Save_GivesValuesBetaAndResistanceItems()
        {
            _viewModel.Schedule.FanStartLevel.Value = 40;

            Assert.True(_fileDataHandler.IsDataValidForSaving());
            FeatureData data = _fileDataHandler.GetFeatureData(true);

            Assert.Equal(new[] { "Values", "Beta", "Resistance" }, data.ItemData.Keys);
            // The columns hold FanMinLevel, FanStartLevel, FanMaxLevel, RFanStartTemperature and
            // RFanMaxTemperature, in that order; only the start level differs from the defaults.
            Assert.Equal(new object[] { 0, 40, 100, 2500, 1000 }, data.ItemData["Values"].FeatureData.Rows[0].ItemArray);
            Assert.Equal(3950, data.ItemData["Beta"].FeatureData.Rows[0]["Beta"]);
            Assert.Equal(10000, data.ItemData["Resistance"].FeatureData.Rows[0]["Resistance"]);
            Assert.Empty(_errors);
        }

        [Fact]
        public void Load_GivesAValidatedCopyAndLeavesTheModel()
        {
            FeatureData data = _fileDataHandler.GetFeatureData(true);
            data.ItemData["Values"].FeatureData.Rows[0]["FanMinLevel"] = 10;

            var loaded = (ActiveCoolingViewModelData)_fileDataHandler.SetFeatureData(data, true, true);

            Assert.Equal(new[] { 10, 30, 100, 2500, 1000 }, ViewModelTests.Values(loaded));
            Assert.Equal(0, _viewModel.Schedule.FanMinLevel.Value);
            // Minimum 10 stays below start level 30, so the order check passes.
            Assert.True(loaded.IsValid);
            _viewModel.Schedule.FanMinLevel.Value = 10;
            // Once the model's minimum matches, the two are equal, so the minimum was the only
            // difference.
            Assert.True(_viewModel.EqualsViewModelFromDevice(loaded, true, true));
        }

        [Fact]
        public void Load_WithAnItemMissing_GivesNull()
        {
            FeatureData data = _fileDataHandler.GetFeatureData(true);
            data.ItemData.Remove("Beta");

            // A missing item makes loading give null rather than throw.
            Assert.Null(_fileDataHandler.SetFeatureData(data, true, true));
        }

        [Fact]
        public void Save_OfAnInvalidModel_ReportsTheErrorAndGivesNoItems()
        {
            // Level 20 falls below the start level of 30. The model is invalid, so saving gives no
            // items and raises the error once.
            _viewModel.Schedule.FanMaxLevel.Value = 20;

            Assert.False(_fileDataHandler.IsDataValidForSaving());
            Assert.Empty(_fileDataHandler.GetFeatureData(true).ItemData);
            Assert.Equal(new[] { "The data of feature ActiveCooling is invalid and cannot be saved." }, _errors);
        }

        /// <summary>
        /// A loaded model is validated but not corrected, so its schedule's order is checked.
        /// </summary>
        [Theory]
        [InlineData(new[] { 0, 80, 50, 2500, 1000 }, "FanStartLevel", "FanMaxLevel", "LocalizedTextFive")]
        [InlineData(new[] { 0, 30, 100, 1000, 2500 }, "RFanStartTemperature", "RFanMaxTemperature", "LocalizedTextFour")]
        [InlineData(new[] { 40, 30, 20, 2500, 1000 }, "FanMinLevel", "FanStartLevel", "LocalizedTextThree")]
        public void Load_OutOfOrder_MarksBothParametersWithTheOrderMessage(int[] values, string first, string second, string message)
        {
            // The first case has start 80 above max 50. The second has start resistance 1000 below
            // max resistance 2500. The third has minimum 40 above start 30, and start 30 above max
            // 20 is then not reported.
            ActiveCoolingViewModelData loaded = Load(values, 3950);

            ActiveCoolingSchedule schedule = loaded.Schedule;
            var invalid = new List<string>();
            foreach (Parameter parameter in new Parameter[] { schedule.FanMinLevel, schedule.FanStartLevel, schedule.FanMaxLevel, schedule.RFanStartTemperature, schedule.RFanMaxTemperature })
            {
                if (!parameter.IsValid)
                {
                    Assert.Equal(message, parameter.StatusMessage);
                    invalid.Add(parameter.Name);
                }
            }

            // A minimum above the start level is reported alone: the start and maximum levels are
            // not compared then.
            Assert.Equal(new[] { first, second }, invalid);
        }

        [Fact]
        public void Load_OfAnOutOfRangeValue_GivesNoOrderMessages()
        {
            // Beta 9000 is out of range, so start 80 above max 50 is not marked.
            ActiveCoolingViewModelData loaded = Load(new[] { 0, 80, 50, 2500, 1000 }, 9000);

            Assert.Equal(ParameterStatus.InvalidRange, loaded.BetaValue.Status);
            Assert.True(loaded.Schedule.FanStartLevel.IsValid);
            Assert.True(loaded.Schedule.FanMaxLevel.IsValid);
        }

        [Fact]
        public void LoadedStartAboveMaximum_IsCorrectedWithTheMinimumBelowItOnTheNextEdit()
        {
            _viewModel.Copy(Load(new[] { 70, 80, 60, 2500, 1000 }, 3950));

            _viewModel.BetaValue.Value = 3000;

            // The copied values stay uncorrected at min 70, start 80 and max 60. Editing beta
            // makes the model correct itself: start comes down to max 60, then min comes down to
            // start 60.
            Assert.Equal(new[] { 60, 60, 60 }, ViewModelTests.Values(_viewModel).Take(3));
        }

        private ActiveCoolingViewModelData Load(int[] values, int beta)
        {
            FeatureData data = _fileDataHandler.GetFeatureData(true);
            DataRow row = data.ItemData["Values"].FeatureData.Rows[0];
            // Replaces the whole Values row in column order, keeping the saved tables' columns.
            row.ItemArray = new object[] { values[0], values[1], values[2], values[3], values[4] };
            data.ItemData["Beta"].FeatureData.Rows[0]["Beta"] = beta;
            return (ActiveCoolingViewModelData)_fileDataHandler.SetFeatureData(data, true, true);
        }
    }
}
