/*
 * Runs the MinDimLevel plug-in against an in-memory DaliDevice. Each test builds a Host that joins
 * view model, device properties, data handler and script in the host's order. It then sets device
 * bytes, runs one handler read or write, and checks the model or the device's bytes. Reads arrive
 * in the handler's TempModel through the script's FeatureDataReceived event, and writes take the
 * handler's Model. The tests expect failures as ErrorMessage events, gathered in Host.Errors, not
 * as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using FeatureMinDimLevel;
using NetworkLayout;
using Xunit;

namespace FeatureMinDimLevelTests
{
    /// <summary>
    /// The jobs of the plug-in, run as the host joins it: view model, device properties, script and data handler.
    /// </summary>
    public class FeatureMinDimLevelTests
    {
        /// <summary>
        /// Script ids the plug-in takes; any other id gets null from GetScript.
        /// </summary>
        private const string LevelScript = "MinDimLevelScript";
        private const string LockedScript = "MinDimLevelPropertiesScript";

        [Fact]
        public void Job1_IdentifiesTheFeatureAndHandsOutItsScripts()
        {
            FeatureMinDimLevel.FeatureMinDimLevel plugin = new FeatureMinDimLevel.FeatureMinDimLevel();
            Assert.Equal("MinDimLevel", plugin.FeatureId);
            // Each script gets its own device, since no device bytes are checked here.
            FeatureScript levelScript = plugin.GetScript(LevelScript, new DaliDevice());
            FeatureScript lockedScript = plugin.GetScript(LockedScript, new DaliDevice());
            Assert.Equal("StandardMinDimLevelScript", levelScript.GetType().Name);
            Assert.Equal("LockedBankMinDimLevelScript", lockedScript.GetType().Name);
            // Both scripts report only bank 2, the bank that holds the level.
            Assert.Equal(new List<ushort> { 2 }, levelScript.UsedMemoryBanks());
            Assert.Equal(new List<ushort> { 2 }, lockedScript.UsedMemoryBanks());
            Assert.Null(plugin.GetScript("OtherScript", new DaliDevice()));
        }

        [Fact]
        public void Job2_CreatesTheViewModel()
        {
            FeatureViewModel model = new FeatureMinDimLevel.FeatureMinDimLevel().GetViewModel(1);
            Parameter<int> parameter = (Parameter<int>)Assert.IsType<MinDimLevelViewModel>(model).Parameters.Single().Value;
            Assert.Equal("minDimLevelValue", parameter.Key);
            Assert.Equal("Minimum dimming level", parameter.ReadableName);
            Assert.Equal("%", parameter.Unit);
            // A new model's range is 0 to 100 with value 0, and the feature starts disabled.
            Assert.Equal((0, 100, 0), (parameter.Min, parameter.Max, parameter.Value));
            Assert.False(model.FeatureEnabled);
        }

        [Fact]
        public void Job3_TakesTheDevicesOwnMinimum()
        {
            MinDimLevelViewModel withMinimum = new Host(LevelScript, 5).Model;
            MinDimLevelViewModel withoutMinimum = new Host(LevelScript).Model;
            // A device minimum raises the parameter's Min and sets HadDeviceParameter; with none
            // reported, Min stays 0.
            Assert.Equal((5, true), (withMinimum.MinDimLevelValue.Min, withMinimum.HadDeviceParameter));
            Assert.Equal((0, false), (withoutMinimum.MinDimLevelValue.Min, withoutMinimum.HadDeviceParameter));
        }

        [Fact]
        public void Job3_RefusesANullOrForeignViewModel()
        {
            FeatureMinDimLevel.FeatureMinDimLevel plugin = new FeatureMinDimLevel.FeatureMinDimLevel();
            // A null model gives ArgumentException, and a model of another type gives
            // InvalidCastException.
            Assert.Throws<ArgumentException>(() => plugin.InitializeViewModel(new DeviceProperties(), null));
            Assert.Throws<InvalidCastException>(() => plugin.InitializeViewModel(new DeviceProperties(), new ForeignViewModel()));
        }

        [Theory]
        [InlineData(LevelScript, 1, 3, 4, true)]
        [InlineData(LevelScript, 1, 3, 3, false)]
        [InlineData(LockedScript, 2, 5, 1, true)]
        [InlineData(LockedScript, 2, 5, 4, false)]
        public void Job4_ReadsTheEnabledState(string scriptId, int bank, int offset, int value, bool enabled)
        {
            Host host = new Host(scriptId);
            host.Device[(ushort)bank, (byte)offset] = (byte)value;
            host.Handler.ReadEnabled();
            Assert.Equal(enabled, host.Handler.TempModel.FeatureEnabled);
        }

        [Theory]
        [InlineData(LevelScript, 1, 6, null, 10)]
        [InlineData(LockedScript, 3, 4, null, 10)]
        [InlineData(LevelScript, 1, 6, 5, 5)]
        public void Job5_ReadsTheConfiguration(string scriptId, int physicalBank, int physicalOffset, int? deviceMinimum, int min)
        {
            Host host = new Host(scriptId, deviceMinimum);
            host.Device[2, 4] = 60;
            host.Device[(ushort)physicalBank, (byte)physicalOffset] = 170;
            host.Handler.ReadConfiguration();
            // TempModel is the handler's clone of Model, so the cast expects Clone to return a
            // MinDimLevelViewModelData.
            Parameter<int> read = ((MinDimLevelViewModelData)host.Handler.TempModel).MinDimLevelValue;
            Assert.Equal((30, min), (read.Value, read.Min));
            Assert.Empty(host.Errors);
        }

        [Fact]
        public void Job6_WritesTheEnabledStateAsACommandEntry()
        {
            Host host = new Host(LevelScript);
            host.Model.FeatureEnabled = true;
            host.Handler.WriteEnabled();
            // The standard script sends the state as a command: 1 at entry 16 offset 1 and command
            // code 0x21 at offset 2.
            Assert.Equal((1, 0x21), (host.Device[16, 1], host.Device[16, 2]));
        }

        [Fact]
        public void Job6_WritesTheEnabledStateIntoTheLockedBank()
        {
            Host host = new Host(LockedScript);
            // The bank is locked first, and DaliDevice drops writes to a locked bank. The 1 at
            // offset 5 therefore shows the script unlocked the bank, and IsLocked shows it locked
            // it again afterwards.
            host.Device.LockMemoryBank(null, 2);
            host.Model.FeatureEnabled = true;
            host.Handler.WriteEnabled();
            Assert.Equal(1, host.Device[2, 5]);
            Assert.True(host.Device.IsLocked(2));
        }

        [Theory]
        [InlineData(LevelScript, 16, 3)]
        [InlineData(LockedScript, 2, 4)]
        public void Job7_WritesTheLevel(string scriptId, int bank, int offset)
        {
            Host host = new Host(scriptId);
            host.Device.LockMemoryBank(null, 2);
            host.Model.MinDimLevelValue.Value = 30;
            host.Handler.WriteConfiguration();
            Assert.Equal(60, host.Device[(ushort)bank, (byte)offset]);
            Assert.True(host.Device.IsLocked(2));
            Assert.Empty(host.Errors);
        }

        [Theory]
        [InlineData(LevelScript, -1)]
        [InlineData(LockedScript, 101)]
        public void Job7_RefusesALevelOutOfRange(string scriptId, int level)
        {
            Host host = new Host(scriptId);
            host.Model.MinDimLevelValue.Value = level;
            host.Handler.WriteConfiguration();
            Assert.Contains("minDimLevelValue", Assert.Single(host.Errors));
            // Banks only appear in MemoryBanks once touched, so this passes when nothing was
            // written or only zeros were.
            Assert.All(host.Device.MemoryBanks.Values, bytes => Assert.All(bytes, b => Assert.Equal(0, b)));
        }

        [Fact]
        public void Job8_ComparesAndTakesOverWhatWasRead()
        {
            Host host = new Host(LevelScript);
            host.Device[2, 4] = 60;
            host.Handler.ReadConfiguration();
            int changes = 0;
            host.Model.ViewModelChanged += (sender, hasChanged) => changes++;
            // Model still has value 0 while TempModel read 30, so the two differ until Copy.
            Assert.False(host.Model.EqualsViewModelFromDevice(host.Handler.TempModel, true, true));
            host.Model.Copy(host.Handler.TempModel);
            // Copy sets the parameter's range and value. The test expects that to reach
            // ViewModelChanged, which needs the plug-in to have subscribed the parameters.
            Assert.True(changes > 0);
            Assert.True(host.Model.EqualsViewModelFromDevice(host.Handler.TempModel, true, true));
            // A model of another type compares unequal even with both flags off.
            Assert.False(host.Model.EqualsViewModelFromDevice(new ForeignViewModel(), false, false));
        }

        [Fact]
        public void Job9_SavesTheFeaturesData()
        {
            Host host = new Host(LevelScript);
            host.Model.FeatureEnabled = true;
            host.Model.MinDimLevelValue.Value = 30;
            FeatureData data = host.FileHandler.GetFeatureData(true);
            // Each item's table has a column named like the item, and row 0 holds the value.
            Assert.Equal(true, data.ItemData["Enabled"].FeatureData.Rows[0]["Enabled"]);
            Assert.Equal(30, data.ItemData["Value"].FeatureData.Rows[0]["Value"]);
            // GetFeatureData(false) gives no items at all.
            Assert.Empty(host.FileHandler.GetFeatureData(false).ItemData);
            Assert.Empty(host.Errors);
        }

        [Fact]
        public void Job9_RefusesToSaveAnInvalidModel()
        {
            Host host = new Host(LevelScript);
            // At 150 the model is invalid, so saving yields no items and one error.
            host.Model.MinDimLevelValue.Value = 150;
            Assert.Empty(host.FileHandler.GetFeatureData(true).ItemData);
            Assert.Single(host.Errors);
        }

        [Theory]
        [InlineData(true, true, true, 30)]
        [InlineData(false, true, false, 30)]
        [InlineData(true, false, true, 0)]
        public void Job10_LoadsTheFeaturesData(bool allowLoadingEnabled, bool allowLoadingConfiguration, bool enabled, int value)
        {
            Host saved = new Host(LevelScript);
            saved.Model.FeatureEnabled = true;
            saved.Model.MinDimLevelValue.Value = 30;
            FeatureData data = saved.FileHandler.GetFeatureData(true);
            MinDimLevelViewModelData loaded = (MinDimLevelViewModelData)new Host(LevelScript).FileHandler.SetFeatureData(data, allowLoadingEnabled, allowLoadingConfiguration);
            Assert.Equal((enabled, value), (loaded.FeatureEnabled, loaded.MinDimLevelValue.Value));
        }

        [Fact]
        public void Job10_RefusesDataLackingAnItem()
        {
            Host host = new Host(LevelScript);
            FeatureData data = host.FileHandler.GetFeatureData(true);
            // Without the Value item, loading returns null and raises one error.
            data.ItemData.Remove("Value");
            Assert.Null(host.FileHandler.SetFeatureData(data, true, true));
            Assert.Single(host.Errors);
        }

        /// <summary>
        /// Joins the plug-in to the stand-in device as the host does.
        /// </summary>
        private sealed class Host
        {
            public readonly DaliDevice Device = new DaliDevice();
            public readonly MinDimLevelViewModel Model;
            public readonly FeatureDataHandlerBase Handler;
            public readonly List<string> Errors = new List<string>();

            /// <summary>
            /// minimumDimLevel becomes DeviceProperties.MinimumDimLevel; null means the device
            /// reports none.
            /// </summary>
            public Host(string scriptId, int? minimumDimLevel = null)
            {
                FeatureMinDimLevel.FeatureMinDimLevel plugin = new FeatureMinDimLevel.FeatureMinDimLevel();
                Model = (MinDimLevelViewModel)plugin.GetViewModel(1);
                plugin.InitializeViewModel(new DeviceProperties { MinimumDimLevel = minimumDimLevel }, Model);
                Handler = plugin.GetDataHandler(Model);
                // The Script setter subscribes the handler to the script's reads, so it must be
                // set before any Read call.
                Handler.Script = plugin.GetScript(scriptId, Device);
                Handler.ReadNode = new NetworkNode();
                // Reads and writes share one node, and DaliDevice ignores the node anyway.
                Handler.WriteNode = Handler.ReadNode;
                Handler.ErrorMessage += (message, exception) => Errors.Add(message);
            }

            public IFileDataHandler FileHandler
            {
                get { return (IFileDataHandler)Handler; }
            }
        }

        /// <summary>
        /// A model of another feature type with no parameters. It lets tests pass a model the
        /// plug-in must refuse, or compare against one.
        /// </summary>
        private sealed class ForeignViewModel : FeatureViewModel
        {
            public ForeignViewModel() : base("Foreign", "Foreign", 1, null)
            {
                InitializeParameterDictionary();
            }

            public override void InitializeParameterDictionary()
            {
                Parameters = new Dictionary<string, Parameter>();
            }

            public override object Clone()
            {
                return new ForeignViewModel();
            }

            public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
            {
                return false;
            }
        }
    }
}
