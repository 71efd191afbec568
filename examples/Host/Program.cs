// The host program's part, and no more: it loads the plug-in, sets the values given as
// Name=value arguments, writes them to the device stand-in, reads them back and saves and loads
// them as feature data.
using System;
using System.Collections.Generic;
using CommLayer;
using FeatureActiveCooling;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

// The device's thermistor bank, and where beta and the reference resistance stand in it.
const ushort ThermistorBank = 202;
// Beta 3950 goes in as bytes 0x0F and 0x6E at addresses 3 and 4, and the reference resistance
// 10000 as 0x27 and 0x10 at 5 and 6. Reading the configuration turns these bytes back into the
// model's beta and resistance.
var device = new MemoryBankDevice();
device.Bank(ThermistorBank)[3] = 3950 >> 8;
device.Bank(ThermistorBank)[4] = 3950 & 0xFF;
device.Bank(ThermistorBank)[5] = 10000 >> 8;
device.Bank(ThermistorBank)[6] = 10000 & 0xFF;

IFeaturePlugin plugin = new FeatureActiveCooling.FeatureActiveCooling();
var viewModel = (ActiveCoolingViewModel)plugin.GetViewModel(1);
// Maps each Name accepted on the command line to the view model's own parameter object, so setting
// a Value through this map changes the view model itself.
var parameters = new Dictionary<string, Parameter<int>>
{
    [ActiveCoolingParameters.FanMinLevel] = viewModel.Schedule.FanMinLevel,
    [ActiveCoolingParameters.FanStartLevel] = viewModel.Schedule.FanStartLevel,
    [ActiveCoolingParameters.FanMaxLevel] = viewModel.Schedule.FanMaxLevel,
    [ActiveCoolingParameters.RFanStartTemperature] = viewModel.Schedule.RFanStartTemperature,
    [ActiveCoolingParameters.RFanMaxTemperature] = viewModel.Schedule.RFanMaxTemperature,
    [ActiveCoolingParameters.Betavalue] = viewModel.BetaValue,
    [ActiveCoolingParameters.Resistancevalue] = viewModel.ResistanceValue,
};
foreach (string argument in args)
{
    // With at most two parts, any further '=' stays in the value, and int.TryParse then refuses
    // it.
    string[] pair = argument.Split('=', 2);
    if (pair.Length != 2 || !parameters.ContainsKey(pair[0]) || !int.TryParse(pair[1], out int value))
    {
        Console.Error.WriteLine("Usage: Name=value, with Name one of " + string.Join(", ", parameters.Keys));
        // The first bad argument ends the run with exit code 2, before anything reaches the
        // device.
        return 2;
    }

    // A value outside Min..Max is not refused here; it is listed by the loop over invalid
    // parameters below.
    parameters[pair[0]].Value = value;
}

Console.Write(viewModel.Schedule);
Console.WriteLine("Beta: " + viewModel.BetaValue.Value + ", reference resistance: " + viewModel.ResistanceValue.Value);
Console.WriteLine("Temperatures: start " + viewModel.TempSchedule.FanStart + " °C, max " + viewModel.TempSchedule.FanMax + " °C");
foreach (Parameter<int> parameter in parameters.Values)
{
    if (!parameter.IsValid)
    {
        Console.WriteLine(parameter.Name + ": " + parameter.Status + ", " + parameter.StatusMessage);
    }
}

FeatureScript script = plugin.GetScript("GetSettings", device);
FeatureDataHandlerBase dataHandler = plugin.GetDataHandler(viewModel);
// The script and both nodes must be set before the first read or write; reading and writing share
// one node.
dataHandler.Script = script;
dataHandler.ReadNode = dataHandler.WriteNode = new NetworkNode();
dataHandler.ErrorMessage += (sender, message) => Console.WriteLine("Error: " + message);
Console.WriteLine("Memory banks used: " + string.Join(", ", script.UsedMemoryBanks()));

// Because the write comes first, the read gives back what was just written, into TempModel rather
// than viewModel.
dataHandler.WriteConfiguration();
dataHandler.ReadConfiguration();
var fromDevice = (ActiveCoolingViewModelData)dataHandler.TempModel;
Console.Write("Read back from the device:" + Environment.NewLine + fromDevice.Schedule);
// Gives false when a value was left unwritten, as happens to an out-of-range level.
Console.WriteLine("Device equals view model: " + viewModel.EqualsViewModelFromDevice(fromDevice, true, true));

var fileDataHandler = (IFileDataHandler)dataHandler;
FeatureData featureData = fileDataHandler.GetFeatureData(true);
Console.WriteLine("Feature data items: " + string.Join(", ", featureData.ItemData.Keys));
// Gives a new, validated model and leaves viewModel unchanged, or gives null when an item is
// missing, hence the null check below.
FeatureViewModel loaded = fileDataHandler.SetFeatureData(featureData, true, true);
Console.WriteLine("Loaded equals view model: " + (loaded != null && viewModel.EqualsViewModelFromDevice(loaded, true, true)));
return 0;
