/*
 * Acts as the plugin entry point for the active cooling feature: it reports the feature's
 * identifier and supplies its script, view model and data handler. GetScript answers only the id
 * "GetSettings", returning a FanController on the given communication manager, and returns null
 * for any other id.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

namespace FeatureActiveCooling
{
    public class FeatureActiveCooling : IFeaturePlugin
    {

        public string FeatureId
        {
            get { return FeatureSet.ActiveCooling.FeatureId; }
        }
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null)
        {
            if (scriptId == "GetSettings")
            {
                return new FanController(commManager);
            }

            return null;
        }
        /// <summary>
        /// featureId, readableName and specialParametersObject are not used; the id and short name
        /// always come from FeatureSet.ActiveCooling.
        /// </summary>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null)
        {
            return new ActiveCoolingViewModel(FeatureSet.ActiveCooling.FeatureId, FeatureSet.ActiveCooling.ShortName, featureVersion); 
        }
        /// <summary>
        /// Leaves the view model unchanged.
        /// </summary>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as cast yields null when viewModel is not an ActiveCoolingViewModel, and the
            // handler is then constructed with that null.
            return new ActiveCoolingDataHandler(viewModel as ActiveCoolingViewModel);
        }
    }
}
