/*
 * Serializable kinds of local notification: daily reward and lives recharge.
 */
using System;

[Serializable]
public enum LocalNotificationTypes {
	DAILY_REWARD,
	LIVES_RECHARGE
}
