-- The folders with the full name @FullName, followed name by name from the folder @StartID (the root):
-- one row (ID, Name, DefaultRepositoryID) for each folder of that name, none when a name is missing.
CREATE PROCEDURE SqlFSGetDirectoryIDFromFullName
	@FullName nvarchar(4000),
	@SeparatorChar nvarchar(10),
	@StartID uniqueidentifier,
	@UseNoLock bit = 0,
	@UseXLock bit = 0
AS
SET NOCOUNT ON
DECLARE @rest nvarchar(4000)
DECLARE @part nvarchar(255)
DECLARE @lastPart nvarchar(255)
DECLARE @pos int
DECLARE @parent uniqueidentifier
DECLARE @current uniqueidentifier
SET @current = @StartID
SET @parent = NULL
SET @lastPart = NULL
SET @rest = @FullName
WHILE LEN(@rest) > 0 AND @current IS NOT NULL
BEGIN
	SET @pos = CHARINDEX(@SeparatorChar, @rest)
	IF @pos = 0
		SET @pos = LEN(@rest) + 1
	SET @part = LEFT(@rest, @pos - 1)
	SET @rest = SUBSTRING(@rest, @pos + 1, 4000)
	IF LEN(@part) > 0
	BEGIN
		SET @parent = @current
		SET @lastPart = @part
		SET @current = NULL
		SELECT TOP 1 @current = ID FROM SqlFSDirectory WITH (NOLOCK) WHERE ParentID = @parent AND Name = @part ORDER BY CreateDate
	END
END
IF @UseXLock = 1
	SELECT ID, Name, DefaultRepositoryID FROM SqlFSDirectory WITH (XLOCK) WHERE ParentID = @parent AND Name = @lastPart ORDER BY CreateDate
ELSE IF @UseNoLock = 1
	SELECT ID, Name, DefaultRepositoryID FROM SqlFSDirectory WITH (NOLOCK) WHERE ParentID = @parent AND Name = @lastPart ORDER BY CreateDate
ELSE
	SELECT ID, Name, DefaultRepositoryID FROM SqlFSDirectory WHERE ParentID = @parent AND Name = @lastPart ORDER BY CreateDate
