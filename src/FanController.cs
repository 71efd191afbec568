/*
 * Reads and writes fan-curve settings (start point, max point, minimum level) and two values
 * handled as beta and resistance, all stored in memory banks on a network node, through the read,
 * write, lock and unlock helpers of ActiveCoolingScript. Each read sends a request with a
 * callback. Point reads issue two requests that share one callback, which tells the replies apart
 * by address. The temperature reply is cached in a field until the level reply arrives, and then
 * both are reported as one row. Writes unlock the settings bank, write the temperature bytes and
 * then the level byte, and lock the bank again.
 */
using System;
using System.Collections.Generic;

using NetworkLayout;

using CommLayerInterface;

internal class FanController : ActiveCoolingScript
{
    /// <summary>
    /// Temperature from the most recent start-point or max-point temperature reply. The matching
    /// level handler reads it, so the result is only correct if the temperature reply is handled
    /// before the level reply. The start and max handlers both use this field.
    /// </summary>
    private int _fanTemp;

    private int _fanLevel;

    /// <summary>
    /// Constructor for the FanController Action.
    /// </summary>
    /// <param name="commManager">
    /// The network communication interface.
    /// </param>
    internal FanController(CommLayer.ICommunicationManager commManager) 
        : base(commManager) {
	}

    /// <summary>
    /// Lists the two banks this controller reads: dg(8) holds the fan-curve settings and dg(9)
    /// holds the beta and resistance values.
    /// </summary>
    public override List<ushort> UsedMemoryBanks() {
        List<ushort> result = new List<ushort>();
			result.Add((ushort)ConfigLookup.dg(8));
			result.Add((ushort)ConfigLookup.dg(9));

        return result;
	}

    protected override void ReadBeta(NetworkNode node) => ReadMemoryBank((ushort)ConfigLookup.dg(9), (byte)ConfigLookup.dg(10), (byte)ConfigLookup.dg(3), HandleBetaMessage, node);

    protected override void ReadResistance(NetworkNode node) => ReadMemoryBank((ushort)ConfigLookup.dg(9), (byte)ConfigLookup.dg(11), (byte)ConfigLookup.dg(3), HandleResistanceMessage, node);

    /// <summary>
    /// Both requests use the same callback. The first fetches the temperature and the second
    /// fetches the level, and HandleStartPointMessage tells them apart by message.Addr.
    /// </summary>
    protected override void ReadStartPoint(NetworkNode node) {
        ReadMemoryBank((ushort)ConfigLookup.dg(8), (byte)ConfigLookup.dg(12), (byte)ConfigLookup.dg(3), HandleStartPointMessage, node);
        ReadMemoryBank((ushort)ConfigLookup.dg(8), (byte)ConfigLookup.dg(5), (byte)ConfigLookup.dg(2), HandleStartPointMessage, node);
	}

    protected override void ReadMaxPoint(NetworkNode node) {
        ReadMemoryBank((ushort)ConfigLookup.dg(8), (byte)ConfigLookup.dg(13), (byte)ConfigLookup.dg(3), HandleMaxPointMessage, node);
        ReadMemoryBank((ushort)ConfigLookup.dg(8), (byte)ConfigLookup.dg(1), (byte)ConfigLookup.dg(2), HandleMaxPointMessage, node);
	}

    protected override void ReadMinLevel(NetworkNode node) => ReadMemoryBank((ushort)ConfigLookup.dg(8), (byte)ConfigLookup.dg(14), (byte)ConfigLookup.dg(2), HandleMinLevelMessage, node);

    protected override void WriteStartPoint(int fanTemp, int fanLevel, NetworkNode node) {
        // Convert.ToUInt16 throws OverflowException if fanTemp is negative or above 65535, and
        // Convert.ToByte throws if fanLevel is outside 0–255. Both conversions run before the
        // unlock, so out-of-range input stops the method before anything is written.
        byte[] fanTempWriteable = BitConverter.GetBytes(Convert.ToUInt16(fanTemp));
        byte fanLevelWriteable = Convert.ToByte(fanLevel);

        // On a little-endian machine, GetBytes puts the low byte first, so reversing it sends the
        // high byte first.
        Array.Reverse(fanTempWriteable);
        // Every write here is placed between an unlock and a lock of the same bank, and the same
        // pattern is used in WriteMaxPoint and WriteMinLevel.
        UnlockMemoryBank((ushort)ConfigLookup.dg(8), node);
        WriteMemoryBank((ushort)ConfigLookup.dg(8), (byte)ConfigLookup.dg(12), fanTempWriteable, node);
        // The new array is zero-filled, so only the element at dg(0) carries the level and the
        // rest of the buffer is sent as zeros.
        byte[] fanLevelBuffer = new byte[ConfigLookup.dg(2)];
        fanLevelBuffer[ConfigLookup.dg(0)] = fanLevelWriteable;
        WriteMemoryBank((ushort)ConfigLookup.dg(8), (byte)ConfigLookup.dg(5), fanLevelBuffer, node);
        LockMemoryBank((ushort)ConfigLookup.dg(8), node);
    }

    protected override void WriteMaxPoint(int fanTemp, int fanLevel, NetworkNode node) {
        byte[] fanTempWriteable = BitConverter.GetBytes(Convert.ToUInt16(fanTemp));
        byte fanLevelWriteable = Convert.ToByte(fanLevel);

        Array.Reverse(fanTempWriteable);
        UnlockMemoryBank((ushort)ConfigLookup.dg(8), node);
        WriteMemoryBank((ushort)ConfigLookup.dg(8), (byte)ConfigLookup.dg(13), fanTempWriteable, node);
        byte[] fanLevelBuffer = new byte[ConfigLookup.dg(2)];
        fanLevelBuffer[ConfigLookup.dg(0)] = fanLevelWriteable;
        WriteMemoryBank((ushort)ConfigLookup.dg(8), (byte)ConfigLookup.dg(1), fanLevelBuffer, node);
        LockMemoryBank((ushort)ConfigLookup.dg(8), node);
	}

    protected override void WriteMinLevel(int fanLevel, NetworkNode node) {
        byte fanLevelWriteable = Convert.ToByte(fanLevel);

        UnlockMemoryBank((ushort)ConfigLookup.dg(8), node);
        byte[] fanLevelBuffer = new byte[ConfigLookup.dg(2)];
        fanLevelBuffer[ConfigLookup.dg(0)] = fanLevelWriteable;
        WriteMemoryBank((ushort)ConfigLookup.dg(8), (byte)ConfigLookup.dg(14), fanLevelBuffer, node);
        LockMemoryBank((ushort)ConfigLookup.dg(8), node);
    }

    protected override void HandleStartPointMessage(CommunicationMessage message) {
        if (message.Addr == ConfigLookup.dg(12)) {
            // Combines the first data byte as the high byte with the byte at index dg(2) as the
            // low byte, the same order WriteStartPoint produces by reversing the temperature
            // bytes.
            _fanTemp = (message.Data[ConfigLookup.dg(0)] << ConfigLookup.dg(13)) + message.Data[ConfigLookup.dg(2)];
        } else if (message.Addr == ConfigLookup.dg(5)) {
            _fanLevel = message.Data[ConfigLookup.dg(0)];
            AddStartPointRow(_fanTemp, _fanLevel);
		}
	}

    /// <summary>
    /// Works the same way as HandleStartPointMessage, using the max-point temperature and level
    /// addresses. Replies with any other address are ignored.
    /// </summary>
    protected override void HandleMaxPointMessage(CommunicationMessage message) {
        if (message.Addr == ConfigLookup.dg(13)) {
            _fanTemp = (message.Data[ConfigLookup.dg(0)] << ConfigLookup.dg(13)) + message.Data[ConfigLookup.dg(2)];
        } else if (message.Addr == ConfigLookup.dg(1)) {
            _fanLevel = message.Data[ConfigLookup.dg(0)];
            AddMaxPointRow(_fanTemp, _fanLevel);
        }
    }

    /// <summary>
    /// Does not check message.Addr, because only the single ReadMinLevel request uses this
    /// callback.
    /// </summary>
    protected override void HandleMinLevelMessage(CommunicationMessage message) {
        AddMinLevelRow(message.Data[ConfigLookup.dg(0)]);
    }

    private void HandleBetaMessage(CommunicationMessage message) {
        // Builds the value from its high byte and low byte in the same way as the point
        // temperatures.
        int resultWord = (message.Data[ConfigLookup.dg(0)] << ConfigLookup.dg(13)) + message.Data[ConfigLookup.dg(2)]; 
        AddBetaRow(resultWord);
	}

    private void HandleResistanceMessage(CommunicationMessage message) {
        int result = (message.Data[ConfigLookup.dg(0)] << ConfigLookup.dg(13)) + message.Data[ConfigLookup.dg(2)];
        AddResistanceRow(result);
	}
}
