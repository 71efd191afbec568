// Stand-in for the host framework's data-handler base and its feature data, as saved to and
// loaded from a file.
using System;
using System.Collections.Generic;
using System.Data;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics.DataHandler
{
    public class FeatureData
    {
        public FeatureData(string featureId, int? featureIdExtension, int featureVersion)
        {
            FeatureId = featureId;
            FeatureIdExtension = featureIdExtension;
            FeatureVersion = featureVersion;
        }

        public string FeatureId { get; }

        public int? FeatureIdExtension { get; }

        public int FeatureVersion { get; }

        public Dictionary<string, FeatureItemData> ItemData { get; } = new Dictionary<string, FeatureItemData>();
    }

    public class FeatureItemData
    {
        public string ItemName { get; set; }

        public DataTable FeatureData { get; set; }
    }

    public interface IFileDataHandler
    {
        bool IsDataValidForSaving();

        FeatureData GetFeatureData(bool allowSaving);

        FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration);
    }

    /// <summary>
    /// Joins a view model to the script that reads and writes the device. The host sets the
    /// script and the nodes, and shows the error messages.
    /// </summary>
    public abstract class FeatureDataHandlerBase
    {
        protected FeatureDataHandlerBase(FeatureViewModel model, IFeatures featureSet)
        {
            Model = model;
            TempModel = (FeatureViewModel)model?.Clone();
            FeatureId = featureSet.FeatureId;
        }

        public event EventHandler<string> ErrorMessage;

        public FeatureViewModel Model { get; }

        /// <summary>
        /// A clone of the model, filled by reads from the device.
        /// </summary>
        public FeatureViewModel TempModel { get; }

        public string FeatureId { get; }

        public FeatureScript Script { get; set; }

        public NetworkNode ReadNode { get; set; }

        public NetworkNode WriteNode { get; set; }

        public abstract void ReadConfiguration();

        public abstract void WriteConfiguration();

        public abstract void HandleFeatureDataReceived(string featureName);

        protected void InvokeErrorMessage(string message)
        {
            ErrorMessage?.Invoke(this, message);
        }

        /// <summary>
        /// Runs the function and reports its exception, if any. When the script's table for the
        /// feature then holds a row, it is handed to HandleFeatureDataReceived.
        /// </summary>
        protected void ExecuteReadWriteFunction(Action function, string featureName)
        {
            try
            {
                function();
            }
            catch (Exception exception)
            {
                InvokeErrorMessage(exception.Message);
            }

            if (Script.GetData(featureName).Rows.Count > 0)
            {
                HandleFeatureDataReceived(featureName);
            }
        }
    }
}
