-- Follows @yRelativePath name by name down from @yParentId (NULL: the root). @ReturnId gets the id of
-- the node found (NULL when a name is missing), @ReturnParentId the id of its parent.
CREATE PROCEDURE InternGetNodeIdFromFullPath
	@yParentId uniqueidentifier,
	@yRelativePath varchar(4000),
	@ySeparationChar varchar(10),
	@ReturnId uniqueidentifier OUTPUT,
	@ReturnParentId uniqueidentifier OUTPUT
AS
SET NOCOUNT ON
DECLARE @first varchar(100)
DECLARE @rest varchar(4000)
DECLARE @current uniqueidentifier
SET @current = @yParentId
SET @ReturnParentId = @yParentId
SET @ReturnId = NULL
SET @rest = @yRelativePath
WHILE dbo.IsFilled(@rest) = 1
BEGIN
	EXEC InternSplitPath @rest, @ySeparationChar, @first OUTPUT, @rest OUTPUT
	IF dbo.IsFilled(@first) = 1
	BEGIN
		SET @ReturnParentId = @current
		EXEC GetSubNodeIdFromName @current, @first, @current OUTPUT
		IF @current IS NULL
			RETURN 0
	END
END
SET @ReturnId = @current
RETURN 0
