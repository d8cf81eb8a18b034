/*
 * Builds three floor cells in a row along z, a partial wall between the first two, and a player in
 * the first cell. It then checks two kinds of culling. Rooms are culled by the camera's occlusion
 * script working through path doors. Enemies are culled by a child-disabler on each enemy root. A
 * room counts as shown only when its renderer and its single child are both enabled. An enemy
 * counts as visible when its single child is active.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CullingTests : SceneTest
{
	Rig rig;
	GameObject cellA, cellB;

	public CullingTests()
	{
		Floor();
		// A spans z 0 to 10, B spans 10 to 20 and C spans 20 to 30, so a path door at z = 10 joins
		// A and B and one at z = 20 joins B and C.
		cellA = Cell("A", new Vector3(0, 0, 5), new Vector3(20, 0.2f, 10));
		cellB = Cell("B", new Vector3(0, 0, 15), new Vector3(20, 0.2f, 10));
		Cell("C", new Vector3(0, 0, 25), new Vector3(20, 0.2f, 10));
		// The wall runs from x = -10 to 3 at z = 10, leaving the strip from x = 3 to 10 open;
		// doors at x = 5 are seen through that gap.
		Box("Wall", new Vector3(-3.5f, 1.5f, 10), new Vector3(13, 3, 0.2f), "LevelParts", 9);
		rig = Player(new Vector3(5, 1, 2));
	}

	/// <summary>
	/// Every room sits at z = 40, away from all cells, with a renderer and exactly one child for
	/// Shown to read.
	/// </summary>
	static culling_static_script Room(string name)
	{
		var room = Obj(name, new Vector3(0, 0, 40));
		room.AddComponent<Renderer>();
		Obj("Furniture", Vector3.zero, "Untagged", room.transform);
		return room.AddComponent<culling_static_script>();
	}

	static AIpathDoorScript PathDoor(Vector3 position, culling_static_script room)
	{
		var door = Box("Path door", position, new Vector3(2, 0.2f, 1), "AIpathDoor", 0, true).AddComponent<AIpathDoorScript>();
		door.myObj = room;
		return door;
	}

	/// <summary>
	/// Single throws if a room has anything other than one child, so Room must keep to one.
	/// </summary>
	static bool Shown(culling_static_script room) { return room.renderer.enabled && room.transform.Cast<Transform>().Single().gameObject.activeSelf; }

	[Fact]
	public void OcclusionShowsWhatLiesBehindTheDoorsSeenFromTheCameraCellOnward()
	{
		// From the player at (5, 1, 2), the line to the door at (-8, 0, 20) crosses z = 10 near x
		// = -0.8, inside the wall, so Hidden is expected to stay culled while Near and Beyond
		// show.
		var rooms = new[] { "Near", "Beyond", "Hidden" }.Select(Room).ToArray();
		PathDoor(new Vector3(5, 0, 10), rooms[0]);
		PathDoor(new Vector3(5, 0, 20), rooms[1]);
		PathDoor(new Vector3(-8, 0, 20), rooms[2]);
		rig.look.gameObject.AddComponent<my_occlusion_culling_script>();
		Engine.Step(80);
		Assert.Equal(new[] { true, true, false }, rooms.Select(Shown));
	}

	[Fact]
	public void AClosedPhysicalDoorHidesItsFarSideAndMaxDistanceLimitsSight()
	{
		var rooms = new[] { "Near", "Far side", "Distant" }.Select(Room).ToArray();
		var near = PathDoor(new Vector3(5, 0, 10), rooms[0]);
		// The near door's far side is a second door object leading to the second room; with
		// physicalDoorToCheck set, that room stays hidden while the leaf is closed.
		near.otherObj = Obj("Far side", Vector3.zero, "AIpathDoor").AddComponent<AIpathDoorScript>();
		near.otherObj.myObj = rooms[1];
		var leaf = WorldTests.Lock(3, false);
		near.physicalDoorToCheck = leaf.doors[0].GetComponent<door_script>();
		PathDoor(new Vector3(5, 0, 20), rooms[2]);
		var occlusion = rig.look.gameObject.AddComponent<my_occlusion_culling_script>();
		// The door at z = 20 is about 18 from the player, beyond 12, so Distant stays hidden even
		// after the leaf opens.
		occlusion.maxDistance = 12;
		Engine.Step(80);
		Assert.Equal(new[] { true, false, false }, rooms.Select(Shown));
		leaf.open();
		Engine.Step(20);
		Assert.Equal(new[] { true, true, false }, rooms.Select(Shown));
	}

	culling_child_disabler_script Watched(Vector3 position)
	{
		var root = Obj("Enemy", Vector3.zero);
		Box("Mover", position, Vector3.one, "AInpc", 0, false, root.transform).AddComponent<char_data_script>().type = 2;
		return root.AddComponent<culling_child_disabler_script>();
	}

	static bool Visible(culling_child_disabler_script watched) { return watched.transform.Cast<Transform>().Single().gameObject.activeSelf; }

	[Fact]
	public void AnEnemyInThePlayersCellShowsAndBeyondMaxDistanceHides()
	{
		var watched = Watched(new Vector3(0, 0, 5));
		watched.maxDistance = 30;
		Engine.Step(60);
		Assert.True(Visible(watched));
		// At z = 40 the enemy is outside every cell and more than 30 from the player.
		watched.ownerData.transform.position = new Vector3(0, 0, 40);
		Engine.Step(50);
		Assert.False(Visible(watched));
	}

	[Fact]
	public void EnemyVisibilityFollowsItsBranches()
	{
		var room = Room("Room B");
		// The room behind the only door starts with willRender false, so the enemy at z = 15
		// behind it stays hidden until it is set true.
		PathDoor(new Vector3(5, 0, 10), room).myObj.willRender = false;
		var behind = Watched(new Vector3(0, 0, 15));
		var always = Watched(new Vector3(0, 0, 15));
		// A negative allwaysVisDist is expected to keep this enemy shown regardless of rooms.
		always.allwaysVisDist = -2;
		var near = Watched(new Vector3(3, 0, 15));
		// The enemy at (3, 0, 15) is about 13.2 from the player, inside 14, so it shows.
		near.allwaysVisDist = 14;
		var nowhere = Watched(new Vector3(0, 0, 50));
		// At z = 50 the enemy is in no cell but about 48 away, inside 100, and is expected to
		// show.
		nowhere.maxDistance = 100;
		Engine.Step(60);
		Assert.Equal(new[] { false, true, true, true }, new[] { behind, always, near, nowhere }.Select(Visible));
		room.willRender = true;
		Engine.Step(50);
		Assert.True(Visible(behind));
	}
}
