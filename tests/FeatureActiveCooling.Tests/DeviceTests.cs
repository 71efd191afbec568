/*
 * Builds the plug-in's view model, data handler and "GetSettings" script on a MemoryBankDevice,
 * then checks three things through the data handler. Reading turns the fan and thermistor bank
 * bytes into TempModel. Writing leaves the expected bytes in the fan bank and relocks it. An
 * out-of-range level is reported through ErrorMessage and is not written. Asking for an unknown
 * script id gives null.
 */
using System.Collections.Generic;
using CommLayer;
using FeatureGenerics.DataHandler;
using NetworkLayout;
using Xunit;

namespace FeatureActiveCooling.Tests
{
    /// <summary>
    /// The plug-in, its data handler and its script on the device stand-in, joined as a host joins
    /// them. The fan bank is 201, the thermistor bank 202.
    /// </summary>
    public class DeviceTests
    {
        private const ushort FanBank = 201;

        private const ushort ThermistorBank = 202;

        private readonly MemoryBankDevice _device = new MemoryBankDevice();

        private readonly ActiveCoolingViewModel _viewModel;

        private readonly FeatureDataHandlerBase _dataHandler;

        private readonly List<string> _errors = new List<string>();

        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts with a fresh device
        /// holding only these thermistor bytes, and with an empty error list.
        /// </summary>
        public DeviceTests()
        {
            // Beta 3950 and reference resistance 10000, high byte first.
            new byte[] { 0x0F, 0x6E, 0x27, 0x10 }.CopyTo(_device.Bank(ThermistorBank), 3);
            var plugin = new FeatureActiveCooling();
            _viewModel = (ActiveCoolingViewModel)plugin.GetViewModel(1);
            _dataHandler = plugin.GetDataHandler(_viewModel);
            _dataHandler.Script = plugin.GetScript("GetSettings", _device);
            _dataHandler.ReadNode = _dataHandler.WriteNode = new NetworkNode();
            _dataHandler.ErrorMessage += (sender, message) => _errors.Add(message);
        }

        [Fact]
        public void ReadConfiguration_FillsTheTempModelFromTheMemoryBanks()
        {
            // The default schedule: start point 2500 Ohm at 30 %, max point 1000 Ohm at 100 %, minimum 0 %.
            new byte[] { 0x09, 0xC4, 30, 0, 0, 0x03, 0xE8, 100, 0 }.CopyTo(_device.Bank(FanBank), 3);

            _dataHandler.ReadConfiguration();

            var fromDevice = (ActiveCoolingViewModelData)_dataHandler.TempModel;
            // Addresses 3 and 4 give 0x09C4 = 2500 and addresses 8 and 9 give 0x03E8 = 1000.
            // Values lists the minimum, start and maximum level, then the start and maximum
            // resistance.
            Assert.Equal(new[] { 0, 30, 100, 2500, 1000 }, ViewModelTests.Values(fromDevice));
            Assert.Equal((3950, 10000), (fromDevice.BetaValue.Value, fromDevice.ResistanceValue.Value));
            Assert.True(_viewModel.EqualsViewModelFromDevice(fromDevice, true, true));
            Assert.Empty(_errors);
        }

        [Fact]
        public void WriteConfiguration_WritesHighByteFirstAndLocksTheBankAgain()
        {
            _viewModel.Schedule.FanStartLevel.Value = 40;
            _viewModel.Schedule.RFanMaxTemperature.Value = 1500;

            _dataHandler.WriteConfiguration();

            // Level 40 lands at address 5, and 1500 = 0x05DC at addresses 8 and 9. The range 3..12
            // covers the nine bytes at addresses 3 to 11.
            Assert.Equal(new byte[] { 0x09, 0xC4, 40, 0, 0, 0x05, 0xDC, 100, 0 }, _device.Bank(FanBank)[3..12]);
            // The device refuses writes to a locked bank, so the script has to unlock the bank to
            // write and then lock it again.
            Assert.True(_device.IsLocked(FanBank));
            Assert.Empty(_errors);
        }

        [Fact]
        public void WriteConfiguration_RefusesAnOutOfRangeLevelAndWritesTheRest()
        {
            // Pre-filling the max point lets the check below show that 120 never reached address
            // 10 while start level 40 did reach address 5.
            new byte[] { 0x03, 0xE8, 100 }.CopyTo(_device.Bank(FanBank), 8);
            _viewModel.Schedule.FanMaxLevel.Value = 120;
            _viewModel.Schedule.FanStartLevel.Value = 40;

            _dataHandler.WriteConfiguration();

            Assert.Equal(new[] { "Max point fan level is not within the range 0 - 100." }, _errors);
            Assert.Equal(new byte[] { 0x09, 0xC4, 40, 0, 0, 0x03, 0xE8, 100, 0 }, _device.Bank(FanBank)[3..12]);
            Assert.True(_device.IsLocked(FanBank));
        }

        [Fact]
        public void GetScript_OfAnUnknownId_GivesNull()
        {
            Assert.Null(new FeatureActiveCooling().GetScript("GetStatus", _device));
        }
    }
}
