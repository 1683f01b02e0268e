-- One result set for the node @yNodeId (NULL: an empty row for the virtual root), then one for each
-- node below it, a parent always before its children. @yDepth levels below the node are listed
-- (a negative depth: all). With @yWithContent a node has one row for each chunk of its content:
-- InfoID, Name, ParentID, OrderNr, Length, Content, ContentType (NULL for a node without content).
CREATE PROCEDURE InternGetNodeTree
	@yNodeId uniqueidentifier,
	@yDepth int,
	@yWithContent bit
AS
SET NOCOUNT ON
DECLARE @child uniqueidentifier
DECLARE @cnt int
DECLARE @subDepth int
IF @yNodeId IS NULL
BEGIN
	IF @yWithContent = 1
		SELECT NULL AS InfoID, '' AS Name, NULL AS ParentID, NULL AS OrderNr, NULL AS Length, NULL AS Content, NULL AS ContentType
	ELSE
		SELECT NULL AS InfoID, '' AS Name, NULL AS ParentID
END
ELSE IF @yWithContent = 1
	SELECT s.InfoID, s.Name, s.ParentID, c.OrderNr, c.Length, c.Content, c.ContentType
		FROM InfoStructure s LEFT JOIN InfoContent c ON c.NodeId = s.InfoID
		WHERE s.InfoID = @yNodeId ORDER BY c.OrderNr
ELSE
	SELECT InfoID, Name, ParentID FROM InfoStructure WHERE InfoID = @yNodeId
IF @yDepth = 0
	RETURN 0
SET @subDepth = @yDepth - 1
SET @cnt = 0
WHILE 1 = 1
BEGIN
	SET @child = NULL
	IF @yNodeId IS NULL
		SELECT TOP 1 @child = InfoID, @cnt = CntLong FROM InfoStructure WHERE ParentID IS NULL AND CntLong > @cnt ORDER BY CntLong
	ELSE
		SELECT TOP 1 @child = InfoID, @cnt = CntLong FROM InfoStructure WHERE ParentID = @yNodeId AND CntLong > @cnt ORDER BY CntLong
	IF @child IS NULL
		RETURN 0
	EXEC InternGetNodeTree @child, @subDepth, @yWithContent
END
