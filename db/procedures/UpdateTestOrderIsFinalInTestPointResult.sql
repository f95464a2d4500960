-- SQLite body of the SQL Server procedure UpdateTestOrderIsFinalInTestPointResult (run by 005's
-- ProcedureCommand). Called after a measurement is added to a result (011 Results.AddTestPointResult,
-- ResultManager, in the caller's transaction) with @ResultId, and without it by the import (011
-- DataMigration.UpdateTestOrderForTestPointResult: every result). It reads nothing.
-- Within a result, the measurements of one test point and test type are numbered in the order
-- they were taken (TestOrder 1, 2, ...; a retest comes later); the last one is the final one
-- (IsFinal).
UPDATE TestPointResult
SET TestOrder = o.TestOrder, IsFinal = (o.TestOrder = o.Measurements)
FROM (SELECT ResultId, MeasurementId,
             ROW_NUMBER() OVER (PARTITION BY ResultId, TestPointId, TestMethodId ORDER BY ResultDate, MeasurementId) AS TestOrder,
             COUNT(*) OVER (PARTITION BY ResultId, TestPointId, TestMethodId) AS Measurements
      FROM TestPointResult
      WHERE @ResultId IS NULL OR ResultId = @ResultId) AS o
WHERE o.ResultId = TestPointResult.ResultId AND o.MeasurementId = TestPointResult.MeasurementId;
