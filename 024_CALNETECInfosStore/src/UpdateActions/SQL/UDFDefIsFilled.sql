-- 1 when the text holds at least one character, 0 when it is NULL or empty.
CREATE FUNCTION dbo.IsFilled (@yText varchar(8000))
RETURNS bit
AS
BEGIN
	IF @yText IS NULL OR @yText = ''
		RETURN 0
	RETURN 1
END
