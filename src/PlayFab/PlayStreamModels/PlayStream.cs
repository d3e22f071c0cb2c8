/*
 * Enumerations used by the PlayStream event models: Photon service kinds, push platforms, server
 * regions, event sources, statistic aggregation methods, statistic reset intervals and task
 * instance states.
 */
using System;

namespace PlayFab.PlayStreamModels
{
    /// <summary>
    /// Type of Photon service, each has different backend resources, pricing, and templates
    /// </summary>
    public enum PhotonServicesEnum
    {
        Realtime,
        Turnbased,
        Chat
    }

    public enum PushNotificationPlatform
    {
        ApplePushNotificationService,
        GoogleCloudMessaging
    }

    public enum Region
    {
        USCentral,
        USEast,
        EUWest,
        Singapore,
        Japan,
        Brazil,
        Australia
    }

    public enum SourceType
    {
        Admin,
        BackEnd,
        GameClient,
        GameServer,
        Partner
    }

    public enum StatisticAggregationMethod
    {
        Last,
        Min,
        Max,
        Sum
    }

    public enum StatisticResetIntervalOption
    {
        Never,
        Hour,
        Day,
        Week,
        Month
    }

    /// <summary>
    /// Members take implicit values from zero in declaration order, so Succeeded is 0 and Pending
    /// is 5; inserting a member renumbers every member after it.
    /// </summary>
    public enum TaskInstanceStatus
    {
        Succeeded,
        Starting,
        InProgress,
        Failed,
        Aborted,
        Pending
    }
}
