using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating texts over characters: damage numbers, restored HP and MP, potion warnings.
/// </summary>
public class NotificationManager : MonoBehaviour {

	public static NotificationManager instance;

	public enum NotificationType { DamagePlayer, DamageEnemy }

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Shows the text in that colour over the target; it is gone after duration seconds.
	/// </summary>
	public void AddNotification(NotificationType type, string text, Transform target, Color color, float duration)
	{
		GameObject notification = new GameObject(type.ToString());
		notification.transform.parent = transform;
		notification.transform.position = target.position + Vector3.up * 2;
		Text label = notification.AddComponent<Text>();
		label.text = text;
		label.color = color;
		Destroy(notification, duration);
	}
}
