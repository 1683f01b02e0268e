-- The node @yNodeId (NULL: the virtual root) with the nodes below it, each in its own result set, a
-- parent before its children: all levels with @yRecurse = 1, else the node and its children.
CREATE PROCEDURE GetNodeTree
	@yNodeId uniqueidentifier,
	@yRecurse bit = 1,
	@yWithContent bit = 0
AS
SET NOCOUNT ON
DECLARE @depth int
SET @depth = 1
IF @yRecurse = 1
	SET @depth = -1
EXEC InternGetNodeTree @yNodeId, @depth, @yWithContent
