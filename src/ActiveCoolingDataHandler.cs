/*
 * Moves the active cooling settings between the view model, a saved file format and the device.
 * GetFeatureData packs Model into three single-row int DataTables stored under the Values, Beta
 * and Resistance item names, and SetFeatureData reads those tables back by the same item and
 * column names into a clone of Model. ReadConfiguration and WriteConfiguration queue script calls
 * through the base class's ExecuteReadWriteFunction, tagging each call with a feature name.
 * HandleFeatureDataReceived then uses that name to decide which TempModel fields to fill from the
 * script's data table. WriteConfiguration sends only the start point, max point and min level,
 * while beta and resistance are read but not written.
 */
using CommLayerInterface;
using Constants;
using FeatureActiveCooling;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ErrorProvider.DataError;
using FeatureGenerics.ViewModel;
using FeatureGenerics.ViewModel.InputGenerics;
using System.Data;
using Utility;

class ActiveCoolingDataHandler : FeatureDataHandlerBase , IFileDataHandler
{
	#region Constants
	/// <summary>
	/// Column names of the values table, used both when building it and when SetFeatureData looks
	/// up each cell, so renaming one changes what a saved file must contain.
	/// </summary>
	private const string FAN_MIN_LEVEL = "FanMinLevel";
    private const string FAN_START_LEVEL = "FanStartLevel";
    private const string FAN_MAX_LEVEL = "FanMaxLevel";
    private const string FAN_START_TEMPERATURE = "FanStartTemperature";
    private const string FAN_MAX_TEMPERATURE = "FanMaxTemperature";
    #endregion

	#region ConstructorAndProperties

	public ActiveCoolingDataHandler(ActiveCoolingViewModel model):
		base(model, FeatureSet.ActiveCooling)
	{

	}

	/// <summary>
	/// Casts the base model on every access, so an InvalidCastException follows if the base holds
	/// any other model type.
	/// </summary>
	private ActiveCoolingViewModelData Model
	{
		get
		{
			return (ActiveCoolingViewModelData)base.Model;
		}
	}

	/// <summary>
	/// Device reads land here in HandleFeatureDataReceived rather than in Model, which is what
	/// GetFeatureData and WriteConfiguration use.
	/// </summary>
	private ActiveCoolingViewModelData TempModel
	{
		get
		{
			return (ActiveCoolingViewModelData)base.TempModel;
		}
	}
	#endregion
	#region IFileDataHandlerMethods
	/// <summary>
	///Method to specify if the view model is valid to save configuration
	///</summary>
	///<returns>true if the data and the configuration is valid</returns>
	public bool IsDataValidForSaving()
	{
		// Same flag that GetFeatureData checks, so a false here means GetFeatureData would produce
		// no items.
		return base.Model.IsValid;
	}

	/// <summary>
	///Method to get the feature data in format of FeatureData for writing to file
	///</summary>
	///<returns>FeatureData containing the current view model data in fied data format</returns>
	public FeatureData GetFeatureData(bool allowSaving)
	{
		// Created before the validity check, so an invalid model still yields this FeatureData,
		// with an empty ItemData, after the error message is raised.
		FeatureData featureData = new FeatureData(FeatureId,Model.FeatureIdExtension,Model.FeatureVersion);
		if (!Model.IsValid)
		{
			string error = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId);
			base.InvokeErrorMessage(error);
		}
		else
		{
			// Each table is built in two steps: the Get method defines the int columns, and the
			// Fill method appends the single row of current values.
			DataTable valuesTable = GetValuesTable();
			FillValuesTable(valuesTable);
			FeatureItemData valuesItem = new FeatureItemData() { ItemName = FeatureSet.ActiveCooling.Values, FeatureData = valuesTable };
			featureData.ItemData.Add(FeatureSet.ActiveCooling.Values, valuesItem);
			DataTable betaTable = GetBetaTable();
			FillBetaTable(betaTable);
			FeatureItemData beta = new FeatureItemData() { ItemName = FeatureSet.ActiveCooling.Beta, FeatureData = betaTable };
			featureData.ItemData.Add(FeatureSet.ActiveCooling.Beta, beta);
			DataTable resistanceTable = GetResistanceTable();
			FillResistanceTable(resistanceTable);
			FeatureItemData resistanceData = new FeatureItemData() { ItemName = FeatureSet.ActiveCooling.Resistance, FeatureData = resistanceTable };
			featureData.ItemData.Add(FeatureSet.ActiveCooling.Resistance, resistanceData);
			
		}
		return featureData;
	}
	/// <summary>
	///Method to set the feature data to respective view model
	///</summary>
	///<returns>ViewModel after populating the view model with new data if data is valid else 
	///null in case of invalid data</returns>
	///<param name="data">FeatureData containing the field data</param>
	public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled,bool allowLoadingConfiguration)
	{
		// All three items must be present, otherwise null is returned and nothing is read.
		if (data.ItemData.ContainsKey(FeatureSet.ActiveCooling.Values) && data.ItemData.ContainsKey(FeatureSet.ActiveCooling.Resistance) && data.ItemData.ContainsKey(FeatureSet.ActiveCooling.Beta))
		{
		    // Loading into a clone leaves Model unchanged if any cast below throws partway
		    // through.
		    ActiveCoolingViewModelData viewModelData = Model.Clone() as ActiveCoolingViewModelData;
			FeatureItemData valuesData = data.ItemData[FeatureSet.ActiveCooling.Values];
			FeatureItemData beta = data.ItemData[FeatureSet.ActiveCooling.Beta];
			FeatureItemData resistanceData = data.ItemData[FeatureSet.ActiveCooling.Resistance];
			DataTable valuesTable = valuesData.FeatureData;

            // Each (int) cast unboxes the cell, so a DBNull or non-int value throws
            // InvalidCastException, and an empty table throws on Rows[0].
            viewModelData.Schedule.FanMinLevel.Value = (int)valuesTable.Rows[0][FAN_MIN_LEVEL];
			viewModelData.Schedule.FanStartLevel.Value = (int)valuesTable.Rows[0][FAN_START_LEVEL];
            viewModelData.Schedule.FanMaxLevel.Value = (int)valuesTable.Rows[0][FAN_MAX_LEVEL];
            // Cells saved under the temperature column names feed the RFan temperature fields.
            viewModelData.Schedule.RFanStartTemperature.Value = (int)valuesTable.Rows[0][FAN_START_TEMPERATURE];
            viewModelData.Schedule.RFanMaxTemperature.Value = (int)valuesTable.Rows[0][FAN_MAX_TEMPERATURE];

			DataTable betaTable = beta.FeatureData;
            // Beta and resistance tables each have a single column named by the item key itself.
            viewModelData.BetaValue.Value = (int)betaTable.Rows[0][FeatureSet.ActiveCooling.Beta];

			DataTable resistanceTable = resistanceData.FeatureData;
			viewModelData.ResistanceValue.Value = (int)resistanceTable.Rows[0][FeatureSet.ActiveCooling.Resistance];

			// Runs only after all seven values are set, so any checks that compare fields see the
			// complete loaded set.
			viewModelData.Validate();
			return viewModelData;
		}
		return null;
	}
    #endregion

    #region ScriptHandling
    /// <summary>
    /// Reads the node configuration from the device
    /// </summary>
    public override void ReadConfiguration()
	{
		// The cast throws if Script is not an ActiveCoolingScript. Each feature name passed here
		// is the tag HandleFeatureDataReceived matches later, and the five reads cover all seven
		// model values because StartPoint and MaxPoint each return a level and a temperature.
		ActiveCoolingScript activeCoolingScript = (ActiveCoolingScript)Script;
		base.ExecuteReadWriteFunction(() => activeCoolingScript.ReadBetaAsync(ReadNode), FeatureSet.ActiveCooling.Beta);
		base.ExecuteReadWriteFunction(() => activeCoolingScript.ReadResistanceAsync(ReadNode),FeatureSet.ActiveCooling.Resistance);
        base.ExecuteReadWriteFunction(() => activeCoolingScript.ReadStartPointAsync(ReadNode), FeatureSet.ActiveCooling.StartPoint);
        base.ExecuteReadWriteFunction(() => activeCoolingScript.ReadMaxPointAsync(ReadNode), FeatureSet.ActiveCooling.MaxPoint);
		base.ExecuteReadWriteFunction(() => activeCoolingScript.ReadMinLevelAsync(ReadNode), FeatureSet.ActiveCooling.MinLevel);
	}

	/// <summary>
	/// Writes the node configuration to the device.
	/// </summary>
	public override void WriteConfiguration()
	{
		ActiveCoolingScript activeCoolingScript = (ActiveCoolingScript)Script;
		// The lambdas capture these locals, which are never reassigned, so they hold the values
		// from this call even if Model changes before a lambda runs.
		int fanMinLevel = Model.Schedule.FanMinLevel.Value;
		int fanStartLevel = Model.Schedule.FanStartLevel.Value;
        int fanMaxLevel = Model.Schedule.FanMaxLevel.Value;
        int fanRStartTemp = Model.Schedule.RFanStartTemperature.Value;
        int fanRMaxTemp = Model.Schedule.RFanMaxTemperature.Value;

        // Start and max points each pair a temperature with a fan level, and the min level is sent
        // alone.
        base.ExecuteReadWriteFunction(() => activeCoolingScript.SetStartPointAsync(fanRStartTemp, fanStartLevel, WriteNode), FeatureSet.ActiveCooling.StartPoint);
		base.ExecuteReadWriteFunction(() => activeCoolingScript.SetMaxPointAsync(fanRMaxTemp, fanMaxLevel, WriteNode), FeatureSet.ActiveCooling.MaxPoint);
		base.ExecuteReadWriteFunction(() => activeCoolingScript.SetMinLevelAsync(fanMinLevel, WriteNode), FeatureSet.ActiveCooling.MinLevel);
	}
	/// <summary>
	/// Handles the feature data received from the node.
	/// </summary>
	/// <param name="featureName">Feature that has been read.</param>
	public override void HandleFeatureDataReceived(string featureName)
	{
		// Only Rows[0] is read, and Field<int> throws on DBNull. An unrecognised feature name
		// leaves TempModel unchanged. Start and max points share the FanLevel and FanTemp column
		// names, so only featureName tells them apart.
		DataTable dt = Script.GetData(featureName);
		if (featureName == FeatureSet.ActiveCooling.StartPoint)
		{
			(TempModel).Schedule.FanStartLevel.Value = dt.Rows[0].Field<int>(FeatureSet.ActiveCooling.FanLevel);
            (TempModel).Schedule.RFanStartTemperature.Value = dt.Rows[0].Field<int>(FeatureSet.ActiveCooling.FanTemp);
		}
		else if (featureName == FeatureSet.ActiveCooling.MaxPoint)
		{
			(TempModel).Schedule.FanMaxLevel.Value = dt.Rows[0].Field<int>(FeatureSet.ActiveCooling.FanLevel);
            (TempModel).Schedule.RFanMaxTemperature.Value = dt.Rows[0].Field<int>(FeatureSet.ActiveCooling.FanTemp);
		}
		else if (featureName == FeatureSet.ActiveCooling.MinLevel)
		{
			(TempModel).Schedule.FanMinLevel.Value = dt.Rows[0].Field<int>(FeatureSet.ActiveCooling.MinLevel);
		}
		else if (featureName == FeatureSet.ActiveCooling.Beta)
		{
			(TempModel).BetaValue.Value = dt.Rows[0].Field<int>(FeatureSet.ActiveCooling.Beta);
		}
		else if (featureName == FeatureSet.ActiveCooling.Resistance)
		{
			(TempModel).ResistanceValue.Value = dt.Rows[0].Field<int>(FeatureSet.ActiveCooling.Resistance);
		}
	}
    #endregion
    #region Private Methods
    /// <summary>
    /// Column order must match the argument order of Rows.Add in FillValuesTable, because
    /// that call fills columns by position.
    /// </summary>
    private DataTable GetValuesTable()
	{
		DataTable valuesTable = new DataTable();
        valuesTable.Columns.Add(FAN_MIN_LEVEL, typeof(int));
        valuesTable.Columns.Add(FAN_START_LEVEL, typeof(int));
        valuesTable.Columns.Add(FAN_MAX_LEVEL, typeof(int));
        valuesTable.Columns.Add(FAN_START_TEMPERATURE, typeof(int));
		valuesTable.Columns.Add(FAN_MAX_TEMPERATURE, typeof(int));
        return valuesTable;
	}

	/// <summary>
	/// Single-column tables whose column name equals the item key, matching the lookups in
	/// SetFeatureData.
	/// </summary>
	private DataTable GetBetaTable()
	{
		DataTable betaTable = new DataTable();
		betaTable.Columns.Add(FeatureSet.ActiveCooling.Beta, typeof(int));
		return betaTable;
	}
	private DataTable GetResistanceTable()
	{
		DataTable resistanceTable = new DataTable();
		resistanceTable.Columns.Add(FeatureSet.ActiveCooling.Resistance, typeof(int));
		return resistanceTable;
	}

	/// <summary>
	/// Locals are declared in a different order, but Rows.Add receives them min, start, max, start
	/// temperature, max temperature to match the columns. For example, values 20, 30, 100, 40 and
	/// 70 produce the row (20, 30, 100, 40, 70).
	/// </summary>
	private void FillValuesTable(DataTable table)
	{
        int startLevel, minLevel, maxLevel, rStartTemp, rMaxTemp;
		minLevel = Model.Schedule.FanMinLevel.Value;
		startLevel = Model.Schedule.FanStartLevel.Value;
        maxLevel = Model.Schedule.FanMaxLevel.Value;
		rStartTemp = Model.Schedule.RFanStartTemperature.Value;
		rMaxTemp = Model.Schedule.RFanMaxTemperature.Value;
        table.Rows.Add(minLevel,startLevel,maxLevel,rStartTemp,rMaxTemp);
	}
	private void FillBetaTable(DataTable beta)
	{
		// Each Fill method adds exactly one row, which is the Rows[0] that SetFeatureData reads
		// back.
		beta.Rows.Add(Model.BetaValue.Value);
	}
	private void FillResistanceTable(DataTable resistance)
	{
		resistance.Rows.Add(Model.ResistanceValue.Value);
	}
    #endregion
}
