/*
 * Checks and repairs a fan cooling schedule held in an ActiveCoolingViewModelData, where fan
 * levels must run min ≤ start ≤ max and the start temperature must not exceed the max temperature.
 * ApplyScheduleStatuses flags each conflicting pair of parameters with an invalid-range status and
 * one shared message. ApplyIfValid passes a valid model to RecalculateFanLevels, which clamps
 * out-of-order values on a clone and copies them back only when something changed. Both methods
 * convert the stored resistances to temperatures with the model's beta and resistance values
 * before comparing them.
 */
using FeatureActiveCooling;
using FeatureGenerics.ViewModel;
using System;
using System.Linq;
using Utility;

internal static class FanScheduleCalculator
{
    /// <summary>
    /// Prepare parameter validation message.
    /// </summary>
    /// <param name="viewModel">View model to be prepared.</param>
    internal static void ApplyScheduleStatuses(FeatureViewModel viewModel)
    {
        // The pattern match also fails for null, so a null or other view model type raises
        // ArgumentException.
        if (!(viewModel is ActiveCoolingViewModelData model))
        {
            throw new ArgumentException(string.Format(
                FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided,
                nameof(ActiveCoolingViewModelData)));
        }

        if (!model.IsValid)
        {
            return;
        }

        int beta = model.BetaValue.Value;

        int resistance = model.ResistanceValue.Value;
        // Start and max are converted with the same beta and resistance, so the comparison below
        // is in temperature units.
        int startTemperature = Utility.Calculation.ResistanceToTemperature(model.Schedule.RFanStartTemperature.Value, beta, resistance, 0);

        int maxTemperature = Utility.Calculation.ResistanceToTemperature(model.Schedule.RFanMaxTemperature.Value, beta, resistance, 0);

        int minLevel = model.Schedule.FanMinLevel.Value;
        int startLevel = model.Schedule.FanStartLevel.Value;
        int maxLevel = model.Schedule.FanMaxLevel.Value;

        // This check does not return, so the level checks still run after a temperature conflict.
        if (startTemperature > maxTemperature)
        {
            model.Schedule.RFanStartTemperature.Status = ParameterStatus.InvalidRange;
            model.Schedule.RFanStartTemperature.StatusMessage = Strings.LocalizedTextFour;
            model.Schedule.RFanMaxTemperature.Status = ParameterStatus.InvalidRange;
            model.Schedule.RFanMaxTemperature.StatusMessage = model.Schedule.RFanStartTemperature.StatusMessage;
        }

        if (minLevel > startLevel)
        {
            model.Schedule.FanMinLevel.Status = ParameterStatus.InvalidRange;
            model.Schedule.FanMinLevel.StatusMessage = Strings.LocalizedTextThree;
            model.Schedule.FanStartLevel.Status = ParameterStatus.InvalidRange;
            model.Schedule.FanStartLevel.StatusMessage = model.Schedule.FanMinLevel.StatusMessage;
            // Returning here hides any start-over-max conflict until this one is resolved, e.g.
            // min 50, start 40, max 30 flags only min and start.
            return;
        }

        if (startLevel > maxLevel)
        {
            model.Schedule.FanStartLevel.Status = ParameterStatus.InvalidRange;
            model.Schedule.FanStartLevel.StatusMessage = Strings.LocalizedTextFive;
            model.Schedule.FanMaxLevel.Status = ParameterStatus.InvalidRange;
            model.Schedule.FanMaxLevel.StatusMessage = model.Schedule.FanStartLevel.StatusMessage;
        }
    }

    /// <summary>
    /// Prepare model for valid model and fan should be enabled.
    /// Clone input model and fix input parameters e.g. Temperature<->Resistance.
    /// </summary>
    /// <param name="viewModel">View model to be prepared.</param>
    internal static void ApplyIfValid(FeatureViewModel viewModel)
    {
        if (!(viewModel is ActiveCoolingViewModelData model))
        {
            throw new ArgumentException(string.Format(
                FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided,
                nameof(ActiveCoolingViewModelData)));
        }

        // An invalid model is left as it is, and no values are clamped.
        if (model.IsValid)
        {
            RecalculateFanLevels(model);
        }
    }

    internal static void RecalculateFanLevels(ActiveCoolingViewModelData model)
    {
        // All fixes go to the clone, so the model changes only through the single Copy at the end.
        ActiveCoolingViewModelData validModel = (ActiveCoolingViewModelData)model.Clone();

        bool fixTemporaryValue = false;

        // In the array below, index 0 and 1 are the start and max temperatures and 2 to 4 are the
        // min, start and max fan levels.
        int beta = model.BetaValue.Value;

        // Check if temporary changes are supplied then fix them.
        int[] values = new int[]
        {
            Calculation.ResistanceToTemperature(model.Schedule.RFanStartTemperature.Value, beta, model.ResistanceValue.Value, 0),
            Calculation.ResistanceToTemperature(model.Schedule.RFanMaxTemperature.Value, beta, model.ResistanceValue.Value, 0),

            model.Schedule.FanMinLevel.Value,
            model.Schedule.FanStartLevel.Value,
            model.Schedule.FanMaxLevel.Value
        };

        // If there is any negative value, nothing is fixed.
        if (values.Any(x => x < 0))
        {
            return;
        }

        // Fix values
        if (values[3] > values[4])
        {
            // For example, start 80 and max 60 sets start to 60, and the min level is then checked
            // against 60.
            validModel.Schedule.FanStartLevel.Value = values[4];
            values[3] = values[4];
            fixTemporaryValue = true;
        }

        if (values[2] > values[3])
        {
            // Min 70, start 80, max 60 first sets start to 60, and then this sets min to 60 too.
            validModel.Schedule.FanMinLevel.Value = values[3];
            fixTemporaryValue = true;
        }

        if (values[0] > values[1])
        {
            // The check compares temperatures but copies the raw max resistance, so both fields
            // then map to the same temperature.
            validModel.Schedule.RFanStartTemperature.Value = model.Schedule.RFanMaxTemperature.Value;
            fixTemporaryValue = true;
        }

        if (!fixTemporaryValue)
        {
            return;
        }

        // Copy writes the clamped clone back into the caller's model.
        model.Copy(validModel);
    }
}
