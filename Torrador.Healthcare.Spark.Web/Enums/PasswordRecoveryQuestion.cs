using System.ComponentModel;

namespace Torrador.Healthcare.Spark.Web.Enums
{
    /// <summary>
    /// Values run 1 to 20 with no gaps, the same count as UsrPref_Ques1 to UsrPref_Ques20 in the
    /// resource class, and 0 matches no member. Numbers are set explicitly, so reordering or
    /// renaming members keeps them. The Description key is separate from the member name and does
    /// not always follow it: FirstJob carries "first_job_city", StreetLived carries
    /// "street_lived_when_16".
    /// </summary>
    public enum PasswordRecoveryQuestion
    {
        /// <summary>
		/// Name of the pet.
		/// </summary>
		[DescriptionAttribute("name_of_pet")]
        NameOfPet = 1,

        /// <summary>
        /// Month of birth.
        /// </summary>
        [DescriptionAttribute("month_of_birth")]
        MonthOfBirth = 2,

        /// <summary>
        /// The father middle name.
        /// </summary>
        [DescriptionAttribute("father_middle_name")]
        FatherMiddleName = 3,

        /// <summary>
        /// The mother maiden name.
        /// </summary>
        [DescriptionAttribute("mother_maiden_name")]
        MotherMaidenName = 4,

        /// <summary>
        /// The place of birth.
        /// </summary>
        [DescriptionAttribute("place_of_birth")]
        PlaceOfBirth = 5,

        /// <summary>
        /// The favorite historical person.
        /// </summary>
        [DescriptionAttribute("favorite_historical_person")]
        FavoriteHistoricalPerson = 6,

        /// <summary>
        /// The model of first car.
        /// </summary>
        [DescriptionAttribute("model_of_first_car")]
        ModelOfFirstCar = 7,

        /// <summary>
        /// The first cooking things learned.
        /// </summary>
        [DescriptionAttribute("first_cooking_thing_learned")]
        FirstCookingThingLearned = 8,

        /// <summary>
        /// The town meet significant.
        /// </summary>
        [DescriptionAttribute("town_meet_significant")]
        TownMeetSignificant = 9,

        /// <summary>
        /// Title of the first job.
        /// </summary>
        [DescriptionAttribute("title_of_first_job")]
        TitleOfFirstJob = 10,

        /// <summary>
        /// The city your parents meet.
        /// </summary>
        [DescriptionAttribute("city_parent_meet")]
        CityParentMeet = 11,

        /// <summary>
        /// Last name of the boss at the first job.
        /// </summary>
        [DescriptionAttribute("first_job_boss_last_name")]
        FirstJobBossLastName = 12,

        /// <summary>
        /// The favorite sports team.
        /// </summary>
        [DescriptionAttribute("favorite_sports_team")]
        FavoriteSportsTeam = 13,

        /// <summary>
        /// The first school attended.
        /// </summary>
        [DescriptionAttribute("first_school_attended")]
        FirstSchoolAttended = 14,

        /// <summary>
        /// The first job city.
        /// </summary>
        [DescriptionAttribute("first_job_city")]
        FirstJob = 15,

        /// <summary>
        /// The first concert attended.
        /// </summary>
        [DescriptionAttribute("first_Concert_attended")]
        FirstConcert = 16,

        /// <summary>
        /// The street lived when 16.
        /// </summary>
        [DescriptionAttribute("street_lived_when_16")]
        StreetLived = 17,

        /// <summary>
        /// The first place employment.
        /// </summary>
        [DescriptionAttribute("first_place_employment")]
        FirstPlaceEmployment = 18,

        /// <summary>
        /// The first mobile brand.
        /// </summary>
        [DescriptionAttribute("first_brand_mobile")]
        FirstMobileBrand = 19,

        /// <summary>
        /// The primary grade school.
        /// </summary>
        [DescriptionAttribute("Primary_grade_school")]
        PrimaryGradeSchool = 20
    }
}
