/*
 * Steers a bot by probing around it each physics step. After Crabot's OnCrabotStarted it sizes the
 * child sensor and listens for turn-arounds. FixedUpdate either swaps in a pending sensor, doing
 * nothing else that step, or works out a walking direction: straight down when flipped over, else
 * along the surface below, stopping the bot when heading into it. A sphere cast back toward the
 * bot decides whether to reverse through the CrabUtilityDevice, and every sensor under the bot is
 * then resized, placed along the direction and aimed opposite it.
 */
using System.Linq;
using Play;
using UnityEngine;

public class SimpleCrabotInput : MonoBehaviour
{
	public float sensorRadius;

	private Crabot mBot;

	private Sensor mCurrent;

	private Sensor mPending;

	public void Reset()
	{
		// Defaults: radius 0.69 for sphere sensors, 0.4 for ray sensors.
		sensorRadius = 0.69f;
		Sensor sensor = GetComponentInChildren<Sensor>();
		sensor.radius = ((!sensor.isRay) ? sensorRadius : 0.4f);
	}

	private void OnCrabotStarted()
	{
		mBot = GetComponent<Crabot>();
		Sensor sensor = GetComponentInChildren<Sensor>();
		sensor.radius = ((!sensor.isRay) ? sensorRadius : 0.4f);
		mBot.onTurnAround += OnTurnAround;
	}

	private void FixedUpdate()
	{
		// A sensor swap takes a whole step: the old one is disabled, the pending one enabled, and
		// nothing else runs.
		if (mPending)
		{
			if (mCurrent)
			{
				mCurrent.enabled = false;
			}
			mPending.enabled = true;
			mCurrent = mPending;
			mPending = null;
			return;
		}
		// Forward flattened onto z = 0.
		Vector3 direction = mBot.forward.WithZ(0f);
		if (mBot.status == Crabot.Status.FlippedOver)
		{
			direction = -Vector3.up;
		}
		else
		{
			// A ray along gravity's vertical sign, downward when gravity.y is negative.
			RaycastTrap raycastTrap = new RaycastTrap(new SpheretraceStep
			{
				c_trace_pos = mBot.transform.position,
				v_direction = new Vector3(0f, Mathf.Sign(Physics.gravity.y), 0f)
			}.MakeRayInfo()).Full_unfiltered();
			if (raycastTrap.CheckHit<RayCastMode>())
			{
				Vector3 normal = raycastTrap.Transform.NormalOfSurface();
				// Heading level with the surface or away from it, the bot follows the slope;
				// heading into it, it faces down and stops.
				if (Vector3.Dot(direction, normal) >= 0f)
				{
					direction = direction.ProjectOnPlane(normal);
					mBot.SetSpeed(mBot.movingSpeed);
				}
				else
				{
					direction = -Vector3.up;
					mBot.SetSpeed(0f);
				}
			}
		}
		// Normalizing a zero vector leaves it zero, a case the sensor loop handles by using
		// forward.
		direction.Normalize();
		// The sphere starts 10 units out along the direction from the collider's center and is
		// cast back toward it, with 85% of sensorRadius as its size (0.69 gives about 0.59).
		SpheretraceStep spheretraceStep = new SpheretraceStep
		{
			v_spherecast_size = new Vector3(sensorRadius * 0.85f, 0f, 0f),
			c_trace_pos = mBot.collider.bounds.center + direction * 10f,
			v_direction = -direction
		};
		RaycastTrap sphereTrap = new RaycastTrap(spheretraceStep.MakeSphereInfo()).Full_unfiltered();
		if (sphereTrap.CheckHit<RayCastMode>())
		{
			// A second, shorter probe of 0.19 starts 0.2 beyond the hit point along the direction.
			spheretraceStep.c_trace_pos = sphereTrap.Info.point + 0.2f * direction;
			spheretraceStep.f_distance = 0.19f;
			// With a non-negative speed the bot reverses when that probe finds nothing; with a
			// negative speed it reverses when the direction points mostly down (dot with down at
			// least 0.9, within about 26°).
			if ((mBot.movingSpeed >= 0f) ? (!new RaycastTrap(spheretraceStep.MakeSphereInfo()).Full_unfiltered().CheckHit<RayCastMode>()) : (Vector3.Dot(direction, -Vector3.up) >= 0.9f))
			{
				// Both ReverseDirection and Reverse run on the device, which is looked up again
				// for each call.
				GetComponentInChildren<CrabUtilityDevice>().ReverseDirection();
				GetComponentInChildren<CrabUtilityDevice>().Reverse();
				if (mPending == null)
				{
					// Direction is read again from the bot's forward after the reverse, unless a
					// sensor swap is pending.
					direction = mBot.forward.WithZ(0f);
				}
			}
		}
		else if (mBot.status == Crabot.Status.Moving && mBot.isGrounded)
		{
			// Missing the surface entirely while moving on the ground also reverses the bot.
			GetComponentInChildren<CrabUtilityDevice>().ReverseDirection();
			GetComponentInChildren<CrabUtilityDevice>().Reverse();
			if (mPending == null)
			{
				direction = mBot.forward.WithZ(0f);
			}
		}
		foreach (Sensor item in Enumerable.OfType<Sensor>(Play.PubliclyExtension.GetComponentsInChildren<Sensor>(mBot, true)))
		{
			item.radius = ((!item.isRay) ? sensorRadius : 0.4f);
			// Sensors are first lifted above the bot by sensorRadius / 2.4 × 2.6 (about 0.75 at
			// 0.69), then moved out along the direction at that same distance from the collider's
			// center.
			item.transform.position = mBot.transform.position + new Vector3(0f, sensorRadius / 2.4f, 0f) * 2.6f;
			if (direction == Vector3.zero)
			{
				// With no direction, sensors stay at that raised position and aim along flat
				// forward.
				item.castDirection = mBot.forward.WithZ(0f).normalized;
				continue;
			}
			var offset = item.transform.position - GetComponentInChildren<Collider>().bounds.center;
			item.castDirection = -new Vector3(direction.x, 0f, direction.z);
			// The offset's length from the collider center is kept; only its direction changes.
			item.transform.position = GetComponentInChildren<Collider>().bounds.center + offset.magnitude * direction;
		}
	}

	private void OnTurnAround(Dispatcher d)
	{
	}

	private void OnDrawGizmos()
	{
		CommonUtil.Each(GetComponentsInChildren<Sensor>(), delegate(Sensor sensor)
		{
			// In the gizmo pass ray sensors get 0.2, not the 0.4 used at run time.
			sensor.radius = ((!sensor.isRay) ? sensorRadius : 0.2f);
		});
		Gizmos.color = Color.red;
		SpheretraceStep spheretraceStep = new SpheretraceStep
		{
			c_trace_pos = transform.position,
			v_direction = Vector3.down,
			f_distance = 10f,
			v_spherecast_size = new Vector3(0.3f, 0f, 0f)
		};
		RaycastTrap raycastTrap = new RaycastTrap(spheretraceStep.MakeSphereInfo()).Full_unfiltered();
		if (raycastTrap)
		{
			// Draws a line from 10 units below the hit up to it, and a 0.2 cube at the hit.
			Gizmos.DrawLine(raycastTrap.Info.point + spheretraceStep.v_direction * 10f, raycastTrap.Info.point);
			Gizmos.DrawCube(raycastTrap.Info.point, 0.2f * Vector3.one);
		}
	}
}
