/// <summary>
/// Enumeration of errors returned from device ID request.
/// </summary>
public enum YandexAppMetricaRequestDeviceIDError
{
    /// <summary>
    /// UNKNOWN is the zero value, so an unset error reads as UNKNOWN.
    /// </summary>
    UNKNOWN,
    NETWORK,
    INVALID_RESPONSE
}
