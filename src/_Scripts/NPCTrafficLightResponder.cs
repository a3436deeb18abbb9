/*
 * Maps traffic light states to NPC move speeds: full, slowed or stopped. The NPC is cached in
 * Awake, and each speed change is skipped while the responder is disabled.
 */
using UnityEngine;
using WelbeVel.Traffic.Lights.Impl;

public class NPCTrafficLightResponder : TrafficAIBase
{
	const float SPEED_MOVE = 12;
	const float SPEED_SLOWDOWN = 3;
	const float SPEED_STOP = 0;

	NPC _npc;

	protected override void Move()
	{
		// The base call runs before the enabled check.
		base.Move();

		if (!IsEnabled)
			return;

        _npc.MoveSpeed = SPEED_MOVE;
	}

	protected override void SlowDown()
	{
		if (!IsEnabled)
			return;

        _npc.MoveSpeed = SPEED_SLOWDOWN;
	}

	protected override void Stop()
	{
		if (!IsEnabled)
			return;

        _npc.MoveSpeed = SPEED_STOP;
	}

	void Awake()
	{
		_npc = GetComponent<NPC>();
	}

	void OnDisable()
	{
		// Make sure disabled AI never interferes with intersection.
		IsEnabled = false;
	}
}
