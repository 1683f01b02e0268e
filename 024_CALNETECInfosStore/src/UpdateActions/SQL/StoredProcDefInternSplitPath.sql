-- Splits a node path at its first separator: @yFirst gets the first name, @yRest what follows it
-- (NULL after the last name). Separators in front of the first name are skipped.
CREATE PROCEDURE InternSplitPath
	@yPath varchar(4000),
	@ySeparationChar varchar(10),
	@yFirst varchar(100) OUTPUT,
	@yRest varchar(4000) OUTPUT
AS
SET NOCOUNT ON
DECLARE @pos int
DECLARE @sepLen int
SET @sepLen = LEN(@ySeparationChar)
WHILE dbo.IsFilled(@yPath) = 1 AND LEFT(@yPath, @sepLen) = @ySeparationChar
	SET @yPath = SUBSTRING(@yPath, @sepLen + 1, 4000)
SET @pos = CHARINDEX(@ySeparationChar, @yPath)
IF @pos = 0
BEGIN
	SET @yFirst = @yPath
	SET @yRest = NULL
END
ELSE
BEGIN
	SET @yFirst = LEFT(@yPath, @pos - 1)
	SET @yRest = SUBSTRING(@yPath, @pos + @sepLen, 4000)
END
