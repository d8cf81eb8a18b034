using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
	[Fact]
	public void WalkingForwardMovesThePlayerAlongTheCameraYaw()
	{
		Floor();
		var rig = Player(new Vector3(0, 1, 0));
		Engine.Step();
		rig.look.yRotation = rig.look.currentYRotation = 90;
		Input.SetAxis("Vertical", 1);
		Engine.Step(50);
		Assert.True(rig.player.transform.position.x > 4);
		Assert.InRange(rig.player.transform.position.z, -0.1f, 0.1f);
		Assert.True(rig.motor.grounded);
		Assert.Equal(5.5f, rig.arms.GetFloat(rig.hash.speedFloat), 1);
	}
}
