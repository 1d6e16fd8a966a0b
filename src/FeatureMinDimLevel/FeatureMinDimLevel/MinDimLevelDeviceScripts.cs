using System;
using System.Collections.Generic;

using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace FeatureMinDimLevel;

/// <summary>
/// A feature which allows communication with devices that support the minimum dimming level.
/// </summary>
class StandardMinDimLevelScript : MinDimLevelScript {

	/// <summary>
	/// Constructor for minimum dimming level.
	/// </summary>
	/// <param name="commManager">Communication manager for the interface.</param>
	public StandardMinDimLevelScript(ICommunicationManager commManager) : base(commManager) {
	}

	/// <summary>
	/// Memory banks used by this feature.
	/// </summary>
	/// <returns>List of memory banks.</returns>
	public override List<ushort> UsedMemoryBanks() {
		return new List<ushort>() { (ushort)StaticDataTables.GetInt(5) };
	}

	/// <summary>
	/// Reads the minimum dimming function state of the device.
	/// </summary>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void ProcessEnabledNode(NetworkNode node) {
		// The state is read from bank GetInt(6) at offset GetInt(7). WriteEnabledNode sends it
		// elsewhere, to command entry GetInt(9).
		ReadMemoryBank((ushort)StaticDataTables.GetInt(6), (byte)StaticDataTables.GetInt(7), (byte)StaticDataTables.GetInt(0), OnEnabledReceived, node);
	}

	/// <summary>
	/// Reads the minimum dimming level of the device.
	/// </summary>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void ProcessValueNode(NetworkNode node) {
		// This is the same bank and offset LockedBankMinDimLevelScript writes the level to, and
		// that class inherits this read.
		ReadMemoryBank((ushort)StaticDataTables.GetInt(5), (byte)StaticDataTables.GetInt(3), (byte)StaticDataTables.GetInt(0), OnValueReceived, node);
	}

	/// <summary>
	/// Enable or disable the minimum dimming function of the device.
	/// </summary>
	/// <param name="enabled">Enable the minimum dimming functionality.</param>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void WriteEnabledNode(bool enabled, NetworkNode node) {
		// GetInt(0) is 1 and GetInt(1) is 0, so true sends 1 and false sends 0.
		byte enabledState = (byte)(enabled ? StaticDataTables.GetInt(0) : StaticDataTables.GetInt(1));

		// Set the minimum dimming function.
		byte[] data = new byte[StaticDataTables.GetInt(2)];
		// The payload is two bytes: the state at index 0 and GetInt(8) at index 1.
		data[StaticDataTables.GetInt(1)] = enabledState;
		data[StaticDataTables.GetInt(0)] = (byte)StaticDataTables.GetInt(8);
		// The last argument is GetInt(0) != 0, which is true while Values[0] is 1.
		WriteCommandEntry((ushort)StaticDataTables.GetInt(9), (byte)StaticDataTables.GetInt(0), data, node, StaticDataTables.GetInt(0) != 0);
	}

	/// <summary>
	/// Set the minimum dimming level of the device.
	/// </summary>
	/// <param name="value">Light level of the device.</param>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void WriteMinDimLevelNode(int value, NetworkNode node) {
		// Cast to a byte.
		byte[] data = new byte[StaticDataTables.GetInt(2)];
		// The level is doubled into one byte, so 40 is sent as 80. Above 127 the product wraps in
		// an unchecked context, so 128 is sent as 0. Index 1 stays 0.
		data[StaticDataTables.GetInt(1)] = (byte)(value * StaticDataTables.GetInt(2));

		// This uses the same command entry as WriteEnabledNode, but at offset GetInt(10) instead
		// of GetInt(0).
		WriteCommandEntry((ushort)StaticDataTables.GetInt(9), (byte)StaticDataTables.GetInt(10), data, node, StaticDataTables.GetInt(0) != 0);
	}

	/// <summary>
	/// Receive the minimum dimming function state.
	/// </summary>
	/// <param name="message">Communication message received.</param>
	protected override void OnEnabledReceived(CommunicationMessage message) {
		// Only bit 2 of the first byte counts: (b & 4) >> 2 is 1 when it is set. So 0x04 and 0x07
		// read as enabled, and 0x03 as disabled.
		bool enabled = ((message.Data[StaticDataTables.GetInt(1)] & StaticDataTables.GetInt(3)) >> StaticDataTables.GetInt(2) == StaticDataTables.GetInt(0));
		AddEnabledRow(enabled);
	}

	/// <summary>
	/// Receive the minimum dimming level.
	/// </summary>
	/// <param name="message">Communication message received.</param>
	protected override void OnValueReceived(CommunicationMessage message) {
		// Integer division halves the byte, undoing the doubling on write: 80 gives 40, and 81
		// also gives 40.
		AddValueRow(message.Data[StaticDataTables.GetInt(1)] / StaticDataTables.GetInt(2));
	}

	/// <summary>
	/// Receive the physical minimum of the device.
	/// </summary>
	/// <param name="message">Communication message received.</param>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void OnPhysicalMinDimLevelReceived(CommunicationMessage message, NetworkNode node) {
		// Unlike the level, this byte is not halved; it goes through Dali.ArcPowerToLightLevel
		// instead.
		int level = message.Data[StaticDataTables.GetInt(1)];

		// Convert from arc power to light level for the system.
		level = Dali.ArcPowerToLightLevel(level);

		AddPhysicalRow(level);
	}

	/// <summary>
	/// Reads the physical minimum of the device.
	/// </summary>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void ProcessPhysicalNode(NetworkNode node) {
		ReadMemoryBank((ushort)StaticDataTables.GetInt(11), (byte)StaticDataTables.GetInt(12), (byte)StaticDataTables.GetInt(0), (m) => OnPhysicalMinDimLevelReceived(m, node), node);
	}
}

/// <summary>
/// A feature which allows communication with devices that keep the minimum dimming level in a locked memory bank.
/// </summary>
class LockedBankMinDimLevelScript : StandardMinDimLevelScript {

	/// <summary>
	/// Constructor for locked memory bank minimum dimming level.
	/// </summary>
	/// <param name="commManager">Communication manager for the interface.</param>
	public LockedBankMinDimLevelScript(ICommunicationManager commManager) : base(commManager) {
	}

	/// <summary>
	/// Reads the minimum dimming function state of the device.
	/// </summary>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void ProcessEnabledNode(NetworkNode node) {
		// This reads bank GetInt(5) at offset GetInt(13), the same place WriteEnabledNode below
		// writes, so the state reads back as written.
		ReadMemoryBank((ushort)StaticDataTables.GetInt(5), (byte)StaticDataTables.GetInt(13), (byte)StaticDataTables.GetInt(0), OnEnabledReceived, node);
	}

	/// <summary>
	/// Enable or disable the minimum dimming function of the device.
	/// </summary>
	/// <param name="enabled">Enable the minimum dimming functionality.</param>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void WriteEnabledNode(bool enabled, NetworkNode node) {
		// Unlock, write, lock: the bank is left locked after every write, whatever its state
		// before.
		UnlockMemoryBank((ushort)StaticDataTables.GetInt(5), node);

		// Set the minimum dimming function.
		byte[] m = new byte[StaticDataTables.GetInt(0)];
		// One byte, 1 for true and 0 for false, which OnEnabledReceived compares with 1.
		m[StaticDataTables.GetInt(1)] = Convert.ToByte(enabled);
		WriteMemoryBank((ushort)StaticDataTables.GetInt(5), (byte)StaticDataTables.GetInt(13), m, node);

		// Lock down the channel.
		LockMemoryBank((ushort)StaticDataTables.GetInt(5), node);
	}

	/// <summary>
	/// Receive the minimum dimming function state.
	/// </summary>
	/// <param name="message">Communication message received.</param>
	protected override void OnEnabledReceived(CommunicationMessage message) {
		// Only a byte of exactly 1 reads as enabled; 2 or 0xFF read as disabled, unlike the bit
		// test in the base class.
		AddEnabledRow(message.Data[StaticDataTables.GetInt(1)] == StaticDataTables.GetInt(0));
	}

	/// <summary>
	/// Set the minimum dimming level of the device.
	/// </summary>
	/// <param name="value">Light level of the device.</param>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void WriteMinDimLevelNode(int value, NetworkNode node) {
		UnlockMemoryBank((ushort)StaticDataTables.GetInt(5), node);

		// Cast to a byte.
		byte[] m = new byte[StaticDataTables.GetInt(0)];
		// The same doubling and byte wrap as the base class: 40 is stored as 80, and the inherited
		// OnValueReceived halves it back.
		m[StaticDataTables.GetInt(1)] = (byte)(value * StaticDataTables.GetInt(2));
		// Bank GetInt(5) at offset GetInt(3) is where the inherited ProcessValueNode reads the
		// level.
		WriteMemoryBank((ushort)StaticDataTables.GetInt(5), (byte)StaticDataTables.GetInt(3), m, node);

		// Lock down the channel.
		LockMemoryBank((ushort)StaticDataTables.GetInt(5), node);
	}

	/// <summary>
	/// Reads the physical minimum of the device.
	/// </summary>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void ProcessPhysicalNode(NetworkNode node) {
		// The physical minimum is read from bank GetInt(14) at offset GetInt(3), not from the base
		// class's GetInt(11)/GetInt(12).
		ReadMemoryBank((ushort)StaticDataTables.GetInt(14), (byte)StaticDataTables.GetInt(3), (byte)StaticDataTables.GetInt(0), (m) => OnPhysicalMinDimLevelReceived(m, node), node);
	}

	/// <summary>
	/// Receive the physical minimum of the device.
	/// </summary>
	/// <param name="message">Communication message received.</param>
	/// <param name="node">Node containing the network address of the device.</param>
	protected override void OnPhysicalMinDimLevelReceived(CommunicationMessage message, NetworkNode node) {
		int level = message.Data[StaticDataTables.GetInt(1)];

		// Convert from arc power to light level for the system.
		level = Dali.ArcPowerToLightLevel(level);

		AddPhysicalRow(level);
	}
}
