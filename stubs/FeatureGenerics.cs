// Stand-in for the host framework's FeatureGenerics library: its texts, the clip helper, the
// plug-in interfaces, and the namespaces that the plug-in names but calls nothing from.
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;

namespace FeatureGenerics
{
    public static class FeatureGenericStrings
    {
        public const string ViewModel_Percentage = "%";
        public const string ViewModel_Ohm = "Ohm";
        public const string ViewModel_Kelvin = "K";
        public const string Validator_ViewModelTypeIncorrect = "The view model is not of type {0}.";
        public const string Validator_IncorrectModelProvided = "An incorrect model was provided; {0} was expected.";
        public const string Script_FeatureValueNotWithinRange = "{0} is not within the range {1}.";
        public const string DataHandler_Error_FeatureDataIsInvalid = "The data of feature {0} is invalid and cannot be saved.";
    }
}

namespace FeatureGenerics.Validator
{
    public static class Validation
    {
        public static int Clip(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }
    }
}

namespace FeatureGenerics.Interfaces
{
    /// <summary>
    /// What the host program calls on a feature plug-in.
    /// </summary>
    public interface IFeaturePlugin
    {
        string FeatureId { get; }

        FeatureScript GetScript(string scriptId, ICommunicationManager commManager, object specialParametersObject = null);

        FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null, object specialParametersObject = null);

        void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null);

        FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null);
    }

    public interface IFeatures
    {
        string FeatureId { get; }
    }

    public class PrivilegesData
    {
    }
}

namespace Constants
{
}

namespace FeatureGenerics.ErrorProvider.DataError
{
}

namespace FeatureGenerics.ViewModel.InputGenerics
{
}
