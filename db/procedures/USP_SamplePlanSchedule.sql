-- SQLite body of the SQL Server procedure USP_SamplePlanSchedule (run by 005's ProcedureCommand).
-- Called by 011 Schedule.SmaplePlanSchedule when 012 SamplePlanService saves a scheduled plan,
-- with @OrganizationId, @TestPlanId, @CreatedBy, @Type (013 SchedulePattern: 1 daily, 2 weekly,
-- 3 monthly, 4 once), @Startdate and @EndDate (UTC; no end date: null), @DayOfWeek (weekly: seven
-- "0"/"1" flags joined by commas, Sunday first), @ScheduleOrder (monthly: 013 ScheduleWeekMonthly,
-- 0 first .. 3 fourth, 4 last), @ScheduleDay (monthly: 013 ScheduleDayWeekMonthly, 0 day,
-- 1 Saturday, 2 Sunday, 3 Monday .. 7 Friday, 8 weekday) and @TimeDiff (the plant's UTC offset in
-- minutes). A row with ErrorMessage would report a failure; none is returned.
-- The plan's schedule (ScheduleDefinitionMaster, ScheduleType 1 = 013 ScheduleSourceType
-- SamplePlan, source the plan, sub-source its current version, which 011 ResultManager maps a
-- result's TestPlanVersion by) is made or replaced, with its weekdays (ScheduleDaysOfWeek), and
-- its dates are generated (SamplePlanSchedule) from the start up to the end date or the end of
-- the current month, whichever is first, on the days it holds no row: its rows to come are
-- replaced, while a past day, and today's once mailed as today's, keep theirs with their result
-- mapping and flags; the scheduler (009, GenerateSchedule) adds the later ones, every day (once),
-- week or month as the call takes no interval (DailyInterval 1,
-- OccuranceCount 1 for daily, as 012's Scheduler reads them). The pattern is applied to the
-- plant's local dates, at the start's time of day.
INSERT INTO ScheduleDefinitionMaster (OrganizationId, ScheduleId, ScheduleType, ScheduleFrequencyId, StartDate, ExecutionTime, IsEnabled, NextScheduleDateTime, ScheduleSourceId, IsOneTimeOnly, CreatedDate, CreatedBy, NoOfExecutions)
SELECT @OrganizationId, (SELECT COALESCE(MAX(ScheduleId), 0) + 1 FROM ScheduleDefinitionMaster WHERE OrganizationId = @OrganizationId),
       1, @Type, @Startdate, '00:00:00', 1, @Startdate, @TestPlanId, 0, datetime('now'), @CreatedBy, 0
WHERE NOT EXISTS (SELECT 1 FROM ScheduleDefinitionMaster WHERE OrganizationId = @OrganizationId AND ScheduleSourceId = @TestPlanId AND ScheduleType = 1);

UPDATE ScheduleDefinitionMaster
SET ScheduleName = (SELECT TestPlanName FROM TestPlanMaster WHERE OrganizationId = @OrganizationId AND TestPlanId = @TestPlanId AND IsCurrent = 1),
    ScheduleSourceSubId = (SELECT TestPlanVersion FROM TestPlanMaster WHERE OrganizationId = @OrganizationId AND TestPlanId = @TestPlanId AND IsCurrent = 1),
    ScheduleFrequencyId = @Type, StartDate = datetime(@Startdate), EndDate = datetime(@EndDate),
    ExecutionTime = strftime('%H:%M:%S', @Startdate, @TimeDiff || ' minutes'), IsEnabled = 1,
    NextScheduleDateTime = datetime(@Startdate), IsOneTimeOnly = (@Type = 4),
    ScheduleMonthlyOrder = @ScheduleOrder, ScheduleMonthlyPattern = @ScheduleDay,
    DailyInterval = 1, OccuranceCount = CASE WHEN @Type = 1 THEN 1 END,
    LastEditDate = datetime('now'), LastEditedBy = @CreatedBy
WHERE OrganizationId = @OrganizationId AND ScheduleSourceId = @TestPlanId AND ScheduleType = 1;

DELETE FROM ScheduleDaysOfWeek
WHERE OrganizationId = @OrganizationId
  AND ScheduleId = (SELECT ScheduleId FROM ScheduleDefinitionMaster WHERE OrganizationId = @OrganizationId AND ScheduleSourceId = @TestPlanId AND ScheduleType = 1);

INSERT INTO ScheduleDaysOfWeek (OrganizationId, ScheduleId, Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday)
SELECT @OrganizationId, ScheduleId,
       substr(@DayOfWeek, 1, 1) = '1', substr(@DayOfWeek, 3, 1) = '1', substr(@DayOfWeek, 5, 1) = '1', substr(@DayOfWeek, 7, 1) = '1',
       substr(@DayOfWeek, 9, 1) = '1', substr(@DayOfWeek, 11, 1) = '1', substr(@DayOfWeek, 13, 1) = '1'
FROM ScheduleDefinitionMaster
WHERE OrganizationId = @OrganizationId AND ScheduleSourceId = @TestPlanId AND ScheduleType = 1 AND @Type = 2;

DELETE FROM SamplePlanSchedule
WHERE OrganizationId = @OrganizationId AND ScheduleDate > datetime('now') AND NOT IsScheduledNotificationSend
  AND ScheduleDefinitionMasterId = (SELECT ScheduleId FROM ScheduleDefinitionMaster WHERE OrganizationId = @OrganizationId AND ScheduleSourceId = @TestPlanId AND ScheduleType = 1);

WITH RECURSIVE Bounds(FirstLocal, LastLocal) AS (
    SELECT datetime(@Startdate, @TimeDiff || ' minutes'),
           min(COALESCE(datetime(@EndDate, @TimeDiff || ' minutes'), '9999-12-31'), datetime('now', 'start of month', '+1 month', '-1 second', @TimeDiff || ' minutes'))
),
Days(Local) AS (
    SELECT datetime(date(FirstLocal, 'start of month'), time(FirstLocal)) FROM Bounds
    UNION ALL
    SELECT datetime(Local, '+1 day') FROM Days, Bounds WHERE Local < datetime(LastLocal, 'start of month', '+1 month')
),
Ranked(Local, WeekDay, MonthDay, MonthDays, SameWeekDayRank, SameWeekDayCount, WorkDayRank, WorkDayCount) AS (
    SELECT Local, CAST(strftime('%w', Local) AS INTEGER), CAST(strftime('%d', Local) AS INTEGER),
           CAST(strftime('%d', Local, 'start of month', '+1 month', '-1 day') AS INTEGER),
           ROW_NUMBER() OVER (PARTITION BY strftime('%Y-%m', Local), strftime('%w', Local) ORDER BY Local),
           COUNT(*) OVER (PARTITION BY strftime('%Y-%m', Local), strftime('%w', Local)),
           ROW_NUMBER() OVER (PARTITION BY strftime('%Y-%m', Local), strftime('%w', Local) BETWEEN '1' AND '5' ORDER BY Local),
           COUNT(*) OVER (PARTITION BY strftime('%Y-%m', Local), strftime('%w', Local) BETWEEN '1' AND '5')
    FROM Days
),
Dates(Local) AS (
    SELECT Local FROM Ranked, Bounds
    WHERE Local >= FirstLocal AND date(Local) <= date(LastLocal)
      AND date(Local) NOT IN (SELECT date(ScheduleDate, @TimeDiff || ' minutes') FROM SamplePlanSchedule WHERE OrganizationId = @OrganizationId
                              AND ScheduleDefinitionMasterId = (SELECT ScheduleId FROM ScheduleDefinitionMaster WHERE OrganizationId = @OrganizationId AND ScheduleSourceId = @TestPlanId AND ScheduleType = 1))
      AND (@Type = 1
           OR (@Type = 2 AND substr(@DayOfWeek, 2 * WeekDay + 1, 1) = '1')
           OR (@Type = 3 AND @ScheduleDay = 0 AND ((@ScheduleOrder < 4 AND MonthDay = @ScheduleOrder + 1) OR (@ScheduleOrder = 4 AND MonthDay = MonthDays)))
           OR (@Type = 3 AND @ScheduleDay BETWEEN 1 AND 7 AND WeekDay = (@ScheduleDay + 5) % 7
               AND ((@ScheduleOrder < 4 AND SameWeekDayRank = @ScheduleOrder + 1) OR (@ScheduleOrder = 4 AND SameWeekDayRank = SameWeekDayCount)))
           OR (@Type = 3 AND @ScheduleDay = 8 AND WeekDay BETWEEN 1 AND 5
               AND ((@ScheduleOrder < 4 AND WorkDayRank = @ScheduleOrder + 1) OR (@ScheduleOrder = 4 AND WorkDayRank = WorkDayCount)))
           OR (@Type = 4 AND Local = FirstLocal))
)
INSERT INTO SamplePlanSchedule (OrganizationId, ReportScheduleId, ScheduleDefinitionMasterId, ScheduleDate, IsMissingNotificationSend, IsScheduledNotificationSend)
SELECT @OrganizationId,
       (SELECT COALESCE(MAX(ReportScheduleId), 0) FROM SamplePlanSchedule WHERE OrganizationId = @OrganizationId) + ROW_NUMBER() OVER (ORDER BY Local),
       (SELECT ScheduleId FROM ScheduleDefinitionMaster WHERE OrganizationId = @OrganizationId AND ScheduleSourceId = @TestPlanId AND ScheduleType = 1),
       datetime(Local, (-@TimeDiff) || ' minutes'), 0, 0
FROM Dates;

UPDATE ScheduleDefinitionMaster
SET NoOfExecutions = (SELECT COUNT(*) FROM SamplePlanSchedule s WHERE s.OrganizationId = @OrganizationId AND s.ScheduleDefinitionMasterId = ScheduleDefinitionMaster.ScheduleId)
WHERE OrganizationId = @OrganizationId AND ScheduleSourceId = @TestPlanId AND ScheduleType = 1;
