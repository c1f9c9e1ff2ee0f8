/*
 * Keeps the aim for the next jump and draws it as a line. While surfaced the aim turns toward the
 * surface up vector, at a rate scaled by game speed. While airborne and not jumping it moves
 * toward a fixed diagonal, mirrored when flipped and steeper with the JumpAngle perk.
 */
using UnityEngine;

public class PlayerAngleHandler : MonoBehaviour
{
	public BasePlayer player;
	public LineRenderer lineRenderer;

	Vector3 jumpAngle;
	public Transform JumpDirStart;

	public float jumpAngleRotationSpeed = 1;

	bool jumpDir = false;

    private void Start()
    {
        // The aim line is shown when the setting is on or the tutorial is unfinished.
        if (Settings.JumpDirEnabled || PlayerPrefs.GetInt("tutorialDone", 0) < 1) jumpDir = true;
    }

    public void DoUpdate(Vector2 up)
	{
		if (player.isSurfaced)
		{
			jumpAngle = Vector3.RotateTowards(jumpAngle, up, Time.deltaTime*jumpAngleRotationSpeed*Game.gameSpeed, 0.1f);
		}
		else if(!player.jumping)
		{
			var x = (player.CurrentPerk == ParagonPerk.JumpAngle ? 0.39f : 0.55f);
			if(player.flipped)
				x = -x;
			jumpAngle = Vector3.RotateTowards(jumpAngle, new Vector3(x, 1, 0).normalized, 1, 0.1f);
		}

		if (lineRenderer)
		{
		    if (!jumpDir || player.jumping)
		    {
		        lineRenderer.enabled = false;
		    }
		    else
		    {
		        lineRenderer.enabled = true;
		        lineRenderer.SetPosition(0, JumpDirStart.position);
		        lineRenderer.SetPosition(1, JumpDirStart.position + jumpAngle*40);
		    }
		}
	}

	public Vector3 GetJumpAngle()
	{
		return (Vector2) jumpAngle.normalized;
	}

	public void SetDirectly(Vector3 newAngle)
	{
		jumpAngle = newAngle;
	}


}
