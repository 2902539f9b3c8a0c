//////////////////////////// Weather types /////////////////////////////////////

public enum WEATHER_TYPS
{
    /// <summary>
    /// Zero marks an invalid weather type, and the real types run from 1 to 9.
    /// </summary>
    WEATHER_TYPS_INVALIDE = 0,
    WEATHER_TYPS_CLEAR_SKY = 1,
    WEATHER_TYPS_FEW_CLOUDS = 2,
    WEATHER_TYPS_SCATTERED_CLOUDS = 3,
    WEATHER_TYPS_BROKEN_CLOUDS = 4,
    WEATHER_TYPS_SHOWER_RAIN = 5,
    WEATHER_TYPS_RAIN = 6,
    WEATHER_TYPS_THUNDERSTORM = 7,
    WEATHER_TYPS_SNOW = 8,
    WEATHER_TYPS_MIST = 9,
    /// <summary>
    /// Takes the next value, 10, one past the last real type.
    /// </summary>
    WEATHER_TYPS_COUNT,
}
