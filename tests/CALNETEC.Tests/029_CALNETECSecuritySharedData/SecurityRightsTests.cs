/*
 * Checks the rights model of the security data layer: how granted and denied bits combine in
 * SecurityNodeAcessRights and how inheritance behaves with DoNotInherit. It also covers how a
 * node's assignments yield an identity's direct rights, and how assignments are created,
 * deduplicated and rolled back by CancelEdit. The last test covers message lookup for violation
 * codes, including a static resolver event that must be detached again.
 */
using System;
using CALNETEC.Common.Infos;
using CALNETEC.Security.Shared.Data;
using Xunit;

namespace CALNETEC.Tests.SecuritySharedData
{
	public class SecurityRightsTests
	{
		/// <summary>
		/// Builds a one-class access tree for the Functions object class and wraps it into info
		/// nodes. It returns the info node found by the Functions class ID, because the assignment
		/// methods live on SecurityItemInfoAccessNode.
		/// </summary>
		private static SecurityItemInfoAccessNode CreateFunctionsInfoNode()
		{
			SecurityItemAccessNode classNode = SecurityItemAccessNode.CreateClassNode(SecurityObjectClasses.Functions);
			SecurityItemInfoAccessNode root = SecurityItemInfoAccessNode.CreateFromAccessNodeAndReturnRootNode(classNode);
			SecurityItemAccessNode found = root.FindNodeByObjectIDOrClassID(Guid.Empty, SecurityObjectClasses.Functions.ID);
			return (SecurityItemInfoAccessNode)found;
		}

		[Fact]
		public void DeniedBitsAreNeverGranted()
		{
			// FromRights takes granted bits first, then denied bits. Denial wins, so FullAccess
			// with Write denied grants everything except Write.
			SecurityNodeAcessRights rights = SecurityNodeAcessRights.FromRights(RightsType.FullAccess, RightsType.Write);

			Assert.True(rights.IsGranted(RightsType.Read));
			Assert.False(rights.IsGranted(RightsType.Write));
			// IsGranted requires every requested bit, so a single denied bit makes the combined
			// request fail.
			Assert.False(rights.IsGranted(RightsType.Read | RightsType.Write));
			Assert.Equal(RightsType.FullAccess & ~RightsType.Write, rights.GrantedAccessRights);
		}

		[Fact]
		public void DoNotInheritCutsParentGrantsButNotParentDenials()
		{
			SecurityNodeAcessRights parent = SecurityNodeAcessRights.FromRights(RightsType.Read | RightsType.Write | RightsType.DoNotInherit, RightsType.Delete);

			// Without DoNotInherit on the child, parent and child grants merge into
			// Read|Write|New. The parent's own DoNotInherit flag does not appear in the result,
			// and its Delete denial carries over.
			SecurityNodeAcessRights inherited = SecurityNodeAcessRights.CombineInherited(parent, SecurityNodeAcessRights.FromRights(RightsType.New, RightsType.Nothing));
			Assert.Equal(RightsType.Read | RightsType.Write | RightsType.New, inherited.GrantedAccessRights);
			Assert.Equal(RightsType.Delete, inherited.DeniedAccessRights);

			// With DoNotInherit on the child, the parent's grants are dropped and only New
			// remains, yet Delete is still denied.
			SecurityNodeAcessRights cut = SecurityNodeAcessRights.CombineInherited(parent, SecurityNodeAcessRights.FromRights(RightsType.New | RightsType.DoNotInherit, RightsType.Nothing));
			Assert.False(cut.IsGranted(RightsType.Read));
			Assert.True(cut.IsGranted(RightsType.New));
			Assert.Equal(RightsType.Delete, cut.DeniedAccessRights);
		}

		[Fact]
		public void DirectRightsCombineTheIdentitysAssignmentsAndAdministratorsGetAll()
		{
			SecurityItemInfoAccessNode node = CreateFunctionsInfoNode();
			Guid identity = Guid.NewGuid();
			node.EnsureAssignmentWithRights(identity, SecurityNodeAcessRights.FromRights(RightsType.Read, RightsType.Nothing));
			// This assignment is for a different, random identity, so its Write grant must not
			// show up in the rights of the identity queried below.
			node.EnsureAssignmentWithRights(Guid.Empty, SecurityObjectClasses.Functions.ID, Guid.NewGuid(), SecurityNodeAcessRights.FromRights(RightsType.Write, RightsType.Nothing));

			SecurityNodeAcessRights rights = node.GetDirectRightsFor(identity);
			Assert.True(rights.IsGranted(RightsType.Read));
			Assert.False(rights.IsGranted(RightsType.Write));

			// Both the admin user and the Administrators principal get full access without any
			// assignment of their own on the node.
			Assert.True(node.GetDirectRightsFor(User.AdminUserID).IsGranted(RightsType.FullAccess));
			Assert.True(node.GetDirectRightsFor(SecurityPrinciples.Administrators.ID).IsGranted(RightsType.FullAccess));
		}

		[Fact]
		public void EnsureAssignmentOnAClassNodeStoresTheClassAsItemAndIsReused()
		{
			SecurityItemInfoAccessNode node = CreateFunctionsInfoNode();
			Guid identity = Guid.NewGuid();

			// On a class node the item ID is the class ID itself. A second EnsureAssignment for
			// the same identity returns the stored object instead of adding another.
			SecurityAssignment first = node.EnsureAssignment(identity);
			Assert.Equal(SecurityObjectClasses.Functions.ID, first.ItemID);
			Assert.Equal(SecurityObjectClasses.Functions.ID, first.ClassID);
			Assert.Same(first, node.EnsureAssignment(identity));
			Assert.Single(node.Assignments);
		}

		[Fact]
		public void FindAssignmentKeepsTheFirstAndDropsLaterDuplicates()
		{
			SecurityItemInfoAccessNode node = CreateFunctionsInfoNode();
			Guid identity = Guid.NewGuid();
			Guid item = Guid.NewGuid();
			// The two assignments share identity, item and class, and differ only in their ID and
			// one numeric argument. FindAssignment returns the first one added and removes the
			// later duplicate from the node.
			SecurityAssignment first = SecurityAssignment.FromData(Guid.NewGuid(), identity, item, SecurityObjectClasses.Functions.ID, 0, 1, 0);
			node.AddAssignments(first, SecurityAssignment.FromData(Guid.NewGuid(), identity, item, SecurityObjectClasses.Functions.ID, 0, 2, 0));

			Assert.Same(first, node.FindAssignment(item, SecurityObjectClasses.Functions.ID, identity));
			Assert.Single(node.Assignments);
		}

		[Fact]
		public void CancelEditRestoresAssignmentsAndTheirRights()
		{
			SecurityItemInfoAccessNode node = CreateFunctionsInfoNode();
			Guid identity = Guid.NewGuid();
			node.EnsureAssignmentWithRights(identity, SecurityNodeAcessRights.FromRights(RightsType.Read, RightsType.Nothing));

			// BeginEdit records the state to roll back to. CancelEdit undoes both the changed
			// grant on the existing assignment and the newly added assignment.
			node.BeginEdit();
			node.EnsureAssignment(identity).SetGranted(RightsType.Write);
			node.EnsureAssignment(Guid.NewGuid());
			Assert.Equal(2, node.Assignments.Length);
			node.CancelEdit();

			Assert.Single(node.Assignments);
			Assert.Equal(RightsType.Read, node.Assignments[0].GrantedRights);
		}

		[Fact]
		public void UnknownViolationCodesGoToTheResolverOrFallBackToTheUnknownText()
		{
			string unknownText = SecurityViolationExceptionCodes.GetMessageForCode(SecurityViolationExceptionCodes.UnknownSecurityException);
			// While no resolver is attached, a code without a known message gets the same text as
			// UnknownSecurityException.
			Assert.Equal(unknownText, SecurityViolationExceptionCodes.GetMessageForCode(0x12345));
			Assert.NotEqual(unknownText, SecurityViolationExceptionCodes.GetMessageForCode(SecurityViolationExceptionCodes.DataRead));

			// The resolver is consulted only for codes without a built-in text. 0x12345 is 74565
			// in decimal, which is why the expected string reads "Code 74565".
			SecurityViolationExceptionCodeResolveDelegate resolver = code => "Code " + code;
			SecurityViolationExceptionCodes.ExceptionCodeResolveNeeded += resolver;
			try
			{
				Assert.Equal("Code 74565", SecurityViolationExceptionCodes.GetMessageForCode(0x12345));
			}
			finally
			{
				// The event is static, so the handler is removed in finally to keep it from
				// affecting other tests.
				SecurityViolationExceptionCodes.ExceptionCodeResolveNeeded -= resolver;
			}
		}
	}
}
