using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A UIManager run as a state machine: each state runs the coroutine OnState_<state name> of the
/// subclass, one state after another. A state without such a coroutine just waits for the next
/// ChangeState.
/// </summary>
public class FSM<T> : UIManager
{
	T currentState;
	bool isChangedState;
	bool isRunning;
	// Each StartFSM begins a new run; an older run stops at its next step.
	int runCount;

	public T CurrentState
	{
		get { return currentState; }
	}

	/// <summary>
	/// True from the start of the current state until ChangeState is called, so state coroutines
	/// can wait with while(IsNotChangedState).
	/// </summary>
	public bool IsNotChangedState
	{
		get { return !isChangedState; }
	}

	public void StartFSM()
	{
		isRunning = true;
		StartCoroutine(RunFSM(++runCount));
	}

	/// <summary>
	/// Stops the machine and puts it back to the first state, so the next StartFSM starts over.
	/// </summary>
	public void EndFSM()
	{
		++runCount;
		isRunning = false;
		isChangedState = true;
		currentState = default(T);
	}

	/// <summary>
	/// Before StartFSM this only sets the state to start in. While running, a change to the state
	/// the machine is already in is ignored unless isForce is set.
	/// </summary>
	public void ChangeState(T state, bool isForce = false)
	{
		if (isRunning && !isForce && Equals(currentState, state))
			return;

		currentState = state;
		isChangedState = true;
	}

	public void NextState()
	{
		Array states = Enum.GetValues(typeof(T));
		int index = Array.IndexOf(states, currentState);
		if (index + 1 < states.Length)
		{
			ChangeState((T)states.GetValue(index + 1));
		}
	}

	IEnumerator RunFSM(int run)
	{
		while (run == runCount)
		{
			isChangedState = false;

			MethodInfo method = GetType().GetMethod("OnState_" + currentState, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
			{
				yield return method.Invoke(this, null);
			}

			while (run == runCount && !isChangedState)
			{
				yield return null;
			}
		}
	}
}
