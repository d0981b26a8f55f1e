// Stand-in for the local-notification plug-in's notification component: send() schedules it with the device, cancel() removes it.
using UnityEngine;

public class ELANNotification : MonoBehaviour
{
	public int ID;
	public string title;
	public string message;
	public int delay;
	public int repetition;

	public void send()
	{
		ELANManager.Schedule(ID, title, message, delay, repetition);
	}

	public void cancel()
	{
		ELANManager.Cancel(ID);
	}
}
