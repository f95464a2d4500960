/*
 * Looks up countries, states, cities and time zones from master tables. Each method opens its own
 * DataModelContainer, queries it and disposes it before returning. The three name searches follow
 * one pattern. A substring filter runs in the query with alphabetical order. Then, in memory,
 * matches are reordered by where the search text occurs and cut to five id and name pairs. The
 * time zone methods return stored zones: either those the host system recognises, or the display
 * names mapped to one named country.
 */
namespace Torrador.Healthcare.Spark.Data.Masters
{
    using Torrador.Healthcare.Spark.Entities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    /// <summary>
    /// Application Time Zone
    /// </summary>
    public class ApplicationTimeZone
    {
        /// <summary>
        /// Gets the stored time zones that are known to this system
        /// </summary>
        /// <returns>All matching time zones.</returns>
        public List<TimezoneMaster> GetTimeZones()
        {
            using (var dbContext = new DataModelContainer())
            {
                // Only zones whose stored Timezone value equals an Id from the host's TimeZoneInfo
                // list are kept; every TimezoneMaster row is loaded first and this filter runs in
                // memory.
                var systemTimezoneIds = TimeZoneInfo.GetSystemTimeZones().Select(x => x.Id).ToList();
                var timeZones = dbContext.TimezoneMaster.ToList();
                timeZones = timeZones.Where(x => systemTimezoneIds.Contains(x.Timezone)).ToList();
                return timeZones;
            }
        }

        public List<KeyValuePair<int, string>> GetCountryNames(string searchkey)
        {
            using (var dbContext = new DataModelContainer())
            {
                // A null searchkey throws here, before any query runs.
                searchkey = searchkey.ToLower();
                var countries = dbContext.CountryMaster.Where(TimeZoneM =>
                                        TimeZoneM.CountryName.Contains(searchkey)).Select(x => new
                                        {
                                            x.CountryId,
                                            x.CountryName

                                        }).OrderBy(m => m.CountryName).ToList();

                // The in-memory OrderBy is stable, so names with the same match position keep the
                // alphabetical order from the query; for "an", Andorra (index 0) comes before
                // Japan (index 3). An empty key gives index 0 for every name, leaving the first
                // five alphabetically.
                return countries.Select(m => new
                {
                    m.CountryId,
                    m.CountryName,
                    index = m.CountryName.IndexOf(searchkey, StringComparison.CurrentCultureIgnoreCase)
                }).OrderBy(m => m.index).Take(5).Select(ex => new KeyValuePair<int, string>((int)ex.CountryId, ex.CountryName)).ToList();
            }
        }

        public List<KeyValuePair<int, string>> GetStateNames(string searchkey, int countryId)
        {
            using (var dbContext = new DataModelContainer())
            {
                searchkey = searchkey.ToLower();
                // Matches are limited to the given country, then ranked and cut to five exactly as
                // in GetCountryNames.
                var states = dbContext.States_Master.Where(state =>
                                    state.Name.Contains(searchkey) && state.CountryId == countryId).Select(x => new
                                    {
                                        x.StateId,
                                        x.Name

                                    }).OrderBy(m => m.Name).ToList();

                return states.Select(m => new
                {
                    m.StateId,
                    m.Name,
                    index = m.Name.IndexOf(searchkey, StringComparison.CurrentCultureIgnoreCase)
                }).OrderBy(m => m.index).Take(5).Select(ex => new KeyValuePair<int, string>(ex.StateId, ex.Name)).ToList();
            }
        }

        public List<KeyValuePair<int, string>> GetCityNames(string searchkey, int stateId)
        {
            using (var dbContext = new DataModelContainer())
            {
                searchkey = searchkey.ToLower();
                // Matches are limited to the given state; ranking and the five-item cut follow
                // GetCountryNames.
                var cities = dbContext.Cities_Master.Where(city =>
                                    city.Name.Contains(searchkey) && city.StateId == stateId).Select(x => new
                                    {
                                        x.CityID,
                                        x.Name

                                    }).OrderBy(m => m.Name).ToList();
                return cities.Select(m => new
                {
                    m.CityID,
                    m.Name,
                    index = m.Name.IndexOf(searchkey, StringComparison.CurrentCultureIgnoreCase)
                }).OrderBy(m => m.index).Take(5).Select(ex => new KeyValuePair<int, string>(ex.CityID, ex.Name)).ToList();
            }
        }

        public List<string> GetCountryWiseTimeZones(string searchkey)
        {
            using (var dbContext = new DataModelContainer())
            {
                // The country is found by exact name using the key as passed, before lowercasing;
                // if no name matches, FirstOrDefault yields 0 and the join below filters on
                // CountryId 0.
                int countryId = dbContext.CountryMaster.Where(x => x.CountryName == searchkey).Select(x => x.CountryId).FirstOrDefault();
                searchkey = searchkey.ToLower();
                // Joins mapping rows to their zones and returns only the display names, ordered by
                // TimezoneId rather than alphabetically.
                var timeZones = (from TimeZoneM in dbContext.TimezoneMaster
                                 join mapping in dbContext.CountryTimezoneMapping
                                 on (int)TimeZoneM.TimezoneId equals mapping.TimezoneId
                                 where mapping.CountryId == countryId
                                 orderby TimeZoneM.TimezoneId
                                 select TimeZoneM.DisplayTimezone).ToList();

                return timeZones;
            }
        }
    }
}
