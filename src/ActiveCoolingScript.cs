/*
 * Keeps the active cooling values (start point, max point, minimum fan level, resistance and beta)
 * in named DataTables inside FeatureData, and queues read and write actions against a NetworkNode.
 * The public Read*Async and Set*Async methods share one pattern: they validate input where needed,
 * clear the matching table, then queue a call to an abstract Read* or Write* method under the same
 * key. Subclasses supply the device exchange and put the received values back through the Add*Row
 * helpers. Input is validated before anything is cleared, so a rejected value leaves the cached
 * table and the queue untouched.
 */
using System;
using System.Data;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using CommLayer;

/// <summary>
/// Script class for ActiveCooling data transfer
/// </summary>
internal abstract class ActiveCoolingScript : FeatureScript
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ActiveCoolingScript"/> class.
    /// </summary>
    /// <param name="commManager">The <see cref="ICommunicationManager"/></param>
    protected ActiveCoolingScript(ICommunicationManager commManager)
        : base(commManager, null)
    {
        // Each value gets its own table, keyed by the same name it is stored under in FeatureData,
        // so the Add*Row helpers and the Read/Set methods can find it by that key alone.
        DataTable startPoints = new DataTable(FeatureSet.ActiveCooling.StartPoint);
        // A start point row is one temperature and fan level pair, both ints. AddStartPointRow
        // passes its values by position, so this column order must match the helper's argument
        // order.
        startPoints.Columns.Add(FeatureSet.ActiveCooling.FanTemp, typeof(int));
        startPoints.Columns.Add(FeatureSet.ActiveCooling.FanLevel, typeof(int));

        // The max point table has the same two-column shape as the start point table, in the same
        // order.
        DataTable maxPoints = new DataTable(FeatureSet.ActiveCooling.MaxPoint);
        maxPoints.Columns.Add(FeatureSet.ActiveCooling.FanTemp, typeof(int));
        maxPoints.Columns.Add(FeatureSet.ActiveCooling.FanLevel, typeof(int));

        // Each single-value table has one column, named with the same key as the table.
        DataTable minLevel = new DataTable(FeatureSet.ActiveCooling.MinLevel);
        minLevel.Columns.Add(FeatureSet.ActiveCooling.MinLevel, typeof(int));

        DataTable resistance = new DataTable(FeatureSet.ActiveCooling.Resistance);
        resistance.Columns.Add(FeatureSet.ActiveCooling.Resistance, typeof(int));

        DataTable beta = new DataTable(FeatureSet.ActiveCooling.Beta);
        beta.Columns.Add(FeatureSet.ActiveCooling.Beta, typeof(int));

        // The tables are created and registered only here. Later methods reach them by key and
        // call Clear on the same instance rather than replacing it.
        base.FeatureData.Add(FeatureSet.ActiveCooling.StartPoint, startPoints);
        base.FeatureData.Add(FeatureSet.ActiveCooling.MaxPoint, maxPoints);
        base.FeatureData.Add(FeatureSet.ActiveCooling.MinLevel, minLevel);
        base.FeatureData.Add(FeatureSet.ActiveCooling.Resistance, resistance);
        base.FeatureData.Add(FeatureSet.ActiveCooling.Beta, beta);
    }

    /// <summary>
    /// These run inside the action queued by the matching *Async method, after that method has
    /// already emptied the table they refill.
    /// </summary>
    protected abstract void ReadBeta(NetworkNode node);

    protected abstract void ReadResistance(NetworkNode node);

    protected abstract void ReadStartPoint(NetworkNode node);

    protected abstract void ReadMaxPoint(NetworkNode node);

    protected abstract void ReadMinLevel(NetworkNode node);

    protected abstract void WriteStartPoint(int fanTemp, int fanLevel, NetworkNode node);

    protected abstract void WriteMaxPoint(int fanTemp, int fanLevel, NetworkNode node);

    protected abstract void WriteMinLevel(int fanLevel, NetworkNode node);

    /// <summary>
    /// Message handlers are declared only for the three values that have Set methods.
    /// </summary>
    protected abstract void HandleStartPointMessage(CommunicationMessage message);

    protected abstract void HandleMaxPointMessage(CommunicationMessage message);

    protected abstract void HandleMinLevelMessage(CommunicationMessage message);

    /// <summary>
    /// Empties the cached start point before queuing the read action, so a stale row is never
    /// shown while the request is Pending.
    /// </summary>
    internal void ReadStartPointAsync(NetworkNode node)
    {
        base.FeatureData[FeatureSet.ActiveCooling.StartPoint].Clear();
        this.QueueAction(
            () => this.ReadStartPoint(node),
            FeatureSet.ActiveCooling.StartPoint,
            ReadWriteStatus.Pending,
            node);
    }

    /// <summary>
    /// Follows the same clear-then-queue-as-Pending pattern as ReadStartPointAsync, for the max
    /// point table.
    /// </summary>
    internal void ReadMaxPointAsync(NetworkNode node)
    {
        base.FeatureData[FeatureSet.ActiveCooling.MaxPoint].Clear();
        this.QueueAction(
            () => this.ReadMaxPoint(node),
            FeatureSet.ActiveCooling.MaxPoint,
            ReadWriteStatus.Pending,
            node);
    }

    internal void ReadMinLevelAsync(NetworkNode node)
    {
        base.FeatureData[FeatureSet.ActiveCooling.MinLevel].Clear();
        this.QueueAction(
            () => this.ReadMinLevel(node),
            FeatureSet.ActiveCooling.MinLevel,
            ReadWriteStatus.Pending,
            node);
    }

    /// <summary>
    /// Beta and resistance can be read but have no Set method in this class, so their tables change
    /// only through reads.
    /// </summary>
    internal void ReadBetaAsync(NetworkNode node)
    {
        base.FeatureData[FeatureSet.ActiveCooling.Beta].Clear();
        this.QueueAction(
            () => this.ReadBeta(node),
            FeatureSet.ActiveCooling.Beta,
            ReadWriteStatus.Pending,
            node);
    }

    internal void ReadResistanceAsync(NetworkNode node)
    {
        base.FeatureData[FeatureSet.ActiveCooling.Resistance].Clear();
        this.QueueAction(
            () => this.ReadResistance(node),
            FeatureSet.ActiveCooling.Resistance,
            ReadWriteStatus.Pending,
            node);
    }

    internal void SetStartPointAsync(int fanTemp, int fanLevel, NetworkNode node)
    {
        // The bounds are inclusive, from 0 to ConfigLookup.dg(6). A value equal to the upper bound
        // passes, and one above it throws. The message takes its range text from Ranges.ADList[1,
        // 9].
        if ((fanTemp < 0) || (fanTemp > ConfigLookup.dg(6)))
        {
            throw new ArgumentException(
                string.Format(
                    FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                    FeatureActiveCooling.PropertyName.StartPointTemp,
                    Ranges.ADList[1, 9]));
        }

        // The fan level is checked against ConfigLookup.dg(7), inclusive, and its message uses a
        // different range entry, Ranges.ADList[1, 4].
        if ((fanLevel > ConfigLookup.dg(7)) || (fanLevel < 0))
        {
            throw new ArgumentException(
                string.Format(
                    FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                    FeatureActiveCooling.PropertyName.StartPointFanlevel,
                    Ranges.ADList[1, 4]));
        }

        // The table is cleared only after both checks pass, so an invalid call keeps the previous
        // row.
        base.FeatureData[FeatureSet.ActiveCooling.StartPoint].Clear();
        // Queued as Busy, unlike the Read methods, which queue as Pending.
        this.QueueAction(
            () => this.WriteStartPoint(fanTemp, fanLevel, node),
            FeatureSet.ActiveCooling.StartPoint,
            ReadWriteStatus.Busy,
            node);
    }

    internal void SetMaxPointAsync(int fanTemp, int fanLevel, NetworkNode node)
    {
        // These are the same temperature and level bounds as the start point. Only the property
        // name in the message differs.
        if ((fanTemp < 0) || (fanTemp > ConfigLookup.dg(6)))
        {
            throw new ArgumentException(
                string.Format(
                    FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                    FeatureActiveCooling.PropertyName.MaxPointTemp,
                    Ranges.ADList[1, 9]));
        }

        if ((fanLevel > ConfigLookup.dg(7)) || (fanLevel < 0))
            {
                throw new ArgumentException(
                    string.Format(
                        FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                        FeatureActiveCooling.PropertyName.MaxPointFanlevel,
                        Ranges.ADList[1, 4]));
            }

        base.FeatureData[FeatureSet.ActiveCooling.MaxPoint].Clear();
        this.QueueAction(
            () => this.WriteMaxPoint(fanTemp, fanLevel, node),
            FeatureSet.ActiveCooling.MaxPoint,
            ReadWriteStatus.Busy,
            node);
    }

    internal void SetMinLevelAsync(int fanLevel, NetworkNode node)
    {
        // The level is checked in two steps, upper bound first and then the negative case. Both
        // throw the same message, so the accepted range matches the start point fan level, 0 to
        // ConfigLookup.dg(7).
        if (fanLevel > ConfigLookup.dg(7))
        {
            throw new ArgumentException(
                string.Format(
                    FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                    FeatureActiveCooling.PropertyName.MinimumFanLevel,
                    Ranges.ADList[1, 4]));
        }

        if (fanLevel < 0)
            {
                throw new ArgumentException(
                    string.Format(
                        FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                        FeatureActiveCooling.PropertyName.MinimumFanLevel,
                        Ranges.ADList[1, 4]));
            }

        // Clearing before queuing keeps the old minimum level from being shown while the Busy
        // write runs.
        base.FeatureData[FeatureSet.ActiveCooling.MinLevel].Clear();
        this.QueueAction(
            () => this.WriteMinLevel(fanLevel, node),
            FeatureSet.ActiveCooling.MinLevel,
            ReadWriteStatus.Busy,
            node);
    }

    /// <summary>
    /// Each call appends a row without clearing the table first. Two calls between clears leave two
    /// rows; only the *Async methods empty the table.
    /// </summary>
    protected void AddStartPointRow(int fanTemp, int fanLevel)
    {
        base.FeatureData[FeatureSet.ActiveCooling.StartPoint].Rows.Add(
            fanTemp,
            fanLevel);
    }

    protected void AddMaxPointRow(int fanTemp, int fanLevel)
    {
        base.FeatureData[FeatureSet.ActiveCooling.MaxPoint].Rows.Add(
            fanTemp,
            fanLevel);
    }

    /// <summary>
    /// The single-value helpers add a one-cell row whose value fills the table's only column.
    /// </summary>
    protected void AddMinLevelRow(int fanLevel)
    {
        base.FeatureData[FeatureSet.ActiveCooling.MinLevel].Rows.Add(
            fanLevel);
    }

    protected void AddBetaRow(int beta)
    {
        base.FeatureData[FeatureSet.ActiveCooling.Beta].Rows.Add(
            beta);
    }

    protected void AddResistanceRow(int resistance)
    {
        base.FeatureData[FeatureSet.ActiveCooling.Resistance].Rows.Add(
            resistance);
    }
}
