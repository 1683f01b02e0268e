-- The place of the folder @ID: @Name its name, @Path the names of the folders above it (from the root
-- folder on), each followed by @SeparatorChar, @FullPath both together. All stay NULL for an unknown ID.
CREATE PROCEDURE SqlFSGetDirectoryFullName
	@ID uniqueidentifier,
	@SeparatorChar nvarchar(10),
	@Path nvarchar(4000) OUTPUT,
	@Name nvarchar(4000) OUTPUT,
	@FullPath nvarchar(4000) OUTPUT,
	@UseNoLock bit = 0,
	@UseXLock bit = 0
AS
SET NOCOUNT ON
DECLARE @current uniqueidentifier
DECLARE @parent uniqueidentifier
DECLARE @part nvarchar(255)
DECLARE @levels int
SET @Path = NULL
SET @Name = NULL
SET @FullPath = NULL
IF @UseXLock = 1
	SELECT @Name = Name, @current = ParentID FROM SqlFSDirectory WITH (XLOCK) WHERE ID = @ID
ELSE
	SELECT @Name = Name, @current = ParentID FROM SqlFSDirectory WITH (NOLOCK) WHERE ID = @ID
IF @Name IS NULL
	RETURN 1
SET @Path = ''
SET @levels = 0
WHILE @current IS NOT NULL AND @levels < 1000
BEGIN
	SET @part = NULL
	SET @parent = NULL
	SELECT @part = Name, @parent = ParentID FROM SqlFSDirectory WITH (NOLOCK) WHERE ID = @current
	SET @Path = @part + @SeparatorChar + @Path
	SET @current = @parent
	SET @levels = @levels + 1
END
SET @FullPath = @Path + @Name
RETURN 0
