/*
 * Drives a minimum-dim-level feature plug-in against a DaliDevice from command-line steps. Main
 * builds the device properties and the plug-in's view model, fetches the script named by the first
 * argument, and wires a data handler whose read and write node are one shared network node. Each
 * later argument is a step applied in order, so byte pokes, locks and writes shape what later
 * reads see. After every step the model state and any reported error are printed, and at the end
 * each nonzero memory-bank byte is listed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using FeatureMinDimLevel;
using NetworkLayout;

namespace Example
{
    /// <summary>
    /// Does the host's part: joins the plug-in to the stand-in DALI device and runs the steps given on the command line.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: SCRIPT_ID STEP...");
                return 2;
            }

            DaliDevice device = new DaliDevice();
            // The last "min=" step wins, so "min=5 min=10" gives 10. It is read before the loop
            // because InitializeViewModel needs it up front, and Substring(4) drops the "min="
            // prefix.
            string min = args.Skip(1).LastOrDefault(step => step.StartsWith("min="));
            // Without any "min=" step, MinimumDimLevel stays null.
            DeviceProperties properties = new DeviceProperties { MinimumDimLevel = min == null ? null : int.Parse(min.Substring(4)) };

            IFeaturePlugin plugin = new FeatureMinDimLevel.FeatureMinDimLevel();
            MinDimLevelViewModel model = (MinDimLevelViewModel)plugin.GetViewModel(1);
            plugin.InitializeViewModel(properties, model);
            FeatureScript script = plugin.GetScript(args[0], device);
            // An unknown script id exits with 1, which keeps it apart from the usage errors that
            // return 2.
            if (script == null)
            {
                Console.Error.WriteLine($"There is no script {args[0]}.");
                return 1;
            }
            FeatureDataHandlerBase handler = plugin.GetDataHandler(model);
            handler.Script = script;
            handler.ReadNode = new NetworkNode();
            // Reads and writes use the same node, so values written by one step are seen by a
            // later "read".
            handler.WriteNode = handler.ReadNode;
            IFileDataHandler fileHandler = (IFileDataHandler)handler;
            string error = null;
            // Only the latest message is kept. It is cleared at the start of each step, so the
            // printed error belongs to that step alone.
            handler.ErrorMessage += (message, exception) => error = message;

            Console.WriteLine($"Feature {plugin.FeatureId}, memory banks used: {string.Join(", ", script.UsedMemoryBanks())}");
            foreach (string step in args.Skip(1))
            {
                error = null;
                string[] parts = step.Split('=');
                // A step without "=" gets a null value, and steps that parse their value then
                // throw.
                string value = parts.Length > 1 ? parts[1] : null;
                if (parts[0].Contains(':'))
                {
                    string[] address = parts[0].Split(':');
                    // A key with ":" sets one device byte: "3:7=200" stores 200 at offset 7 of
                    // bank 3.
                    device[ushort.Parse(address[0]), byte.Parse(address[1])] = byte.Parse(value);
                }
                else if (parts[0] == "lock")
                {
                    device.LockMemoryBank(handler.WriteNode, ushort.Parse(value));
                }
                else if (parts[0] == "read")
                {
                    handler.ReadEnabled();
                    handler.ReadConfiguration();
                    // The comparison runs before the copy, so it reports whether the device
                    // differed from the model as it stood.
                    Console.WriteLine($"equals what was read: {model.EqualsViewModelFromDevice(handler.TempModel, true, true)}");
                    model.Copy(handler.TempModel);
                }
                else if (parts[0] == "enable")
                {
                    model.FeatureEnabled = bool.Parse(value);
                    handler.WriteEnabled();
                }
                else if (parts[0] == "level")
                {
                    model.MinDimLevelValue.Value = int.Parse(value);
                    handler.WriteConfiguration();
                }
                else if (parts[0] == "save")
                {
                    DataSet tables = new DataSet(plugin.FeatureId);
                    // Each item's table goes into one DataSet named after the feature. Writing the
                    // schema lets "load" rebuild the tables from the same file.
                    foreach (FeatureItemData item in fileHandler.GetFeatureData(true).ItemData.Values)
                    {
                        tables.Tables.Add(item.FeatureData);
                    }
                    tables.WriteXml(value, XmlWriteMode.WriteSchema);
                }
                else if (parts[0] == "load")
                {
                    DataSet tables = new DataSet();
                    tables.ReadXml(value);
                    FeatureData data = new FeatureData(plugin.FeatureId, model.FeatureIdExtension, model.FeatureVersion);
                    foreach (DataTable table in tables.Tables)
                    {
                        data.ItemData.Add(table.TableName, new FeatureItemData { ItemName = table.TableName, FeatureData = table });
                    }
                    FeatureViewModel loaded = fileHandler.SetFeatureData(data, true, true);
                    // A null result from SetFeatureData leaves the model unchanged.
                    if (loaded != null)
                    {
                        model.Copy(loaded);
                    }
                }
                else if (parts[0] != "min")
                {
                    Console.Error.WriteLine($"Unknown step {step}.");
                    return 2;
                }
                Console.WriteLine($"{step}: enabled={model.FeatureEnabled}, value={model.MinDimLevelValue.Value}, min={model.MinDimLevelValue.Min}, valid={model.IsValid}"
                                  + (error == null ? "" : $", error: {error}"));
            }

            foreach (KeyValuePair<ushort, byte[]> bank in device.MemoryBanks)
            {
                for (int offset = 0; offset < bank.Value.Length; offset++)
                {
                    if (bank.Value[offset] != 0)
                    {
                        // The output uses the same bank:offset=value form as the byte-setting
                        // step.
                        Console.WriteLine($"{bank.Key}:{offset}={bank.Value[offset]}");
                    }
                }
            }
            return 0;
        }
    }
}
