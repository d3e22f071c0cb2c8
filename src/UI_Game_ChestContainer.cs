/*
 * Holds chest save data: a list wrapper and a chest record with level, type, unlock time and ad
 * watch count. The record serializes those four fields itself and stores the time as a 64-bit
 * binary value; IsNew is not saved. The timing properties compare ReadyToOpenTime with the server
 * time, where MinValue means no timer has started.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class ChestContainerList
{
    public List<ChestContainer> Chests;
}

[Serializable]
public class ChestContainer : ISerializable
{
    #region Serialize Data
    public int ChestLevel;
    public ChestType ChestType;
    public DateTime ReadyToOpenTime;
    public int AdWatchCount;

    public ChestContainer()
    {
        // MinValue means no timer, so IsReady stays false until a real unlock time is set.
        ReadyToOpenTime = DateTime.MinValue;
        ChestType = ChestType.None;
        ChestLevel = 0;
        IsNew = true;
    }

    public ChestContainer( ChestType type )
        : this()
    {
        ChestType = type;
    }

    /// <summary>
    /// This constructor does not chain to the parameterless one, so a chest loaded from saved data
    /// has IsNew false.
    /// </summary>
    protected ChestContainer(SerializationInfo info, StreamingContext context)
    {
        ChestLevel = info.GetInt32( "Level" );
        ChestType = (ChestType) info.GetValue( "Type", typeof( ChestType ) );
        ReadyToOpenTime = DateTime.FromBinary( info.GetInt64( "Time" ) );
        AdWatchCount = info.GetInt32( "AdCount" );
    }
    #endregion

    private bool _IsNew;
    public bool IsNew
    {
        get { return _IsNew; }
        set { _IsNew = value; }
    }

    public bool IsCountingDown
    {
        // True only while the unlock time is still in the future; for a chest with no timer
        // (MinValue) it is false.
        get { return ChestType != ChestType.None && ReadyToOpenTime > FenleLio.Singletons.SingletonCreate<GameManager>.Instance.GetServerTime(null); }
    }
    public bool IsReady
    {
        get { return ChestType != ChestType.None && ReadyToOpenTime > DateTime.MinValue && ReadyToOpenTime <= FenleLio.Singletons.SingletonCreate<GameManager>.Instance.GetServerTime(null); }
    }

    public TimeSpan UnlockTime
    {
        // The duration in seconds comes from the balancing data for this chest's type.
        get { return TimeSpan.FromSeconds(PlayFabHandler.instance.balancing.GetChestDuration(ChestType)); }
    }

    #region Serialize Fuctions
    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
        info.AddValue( "Level", ChestLevel );
        info.AddValue( "Type", ChestType );
        info.AddValue( "Time", ReadyToOpenTime.ToBinary() );
        info.AddValue( "AdCount", AdWatchCount );
    }
    #endregion
}
