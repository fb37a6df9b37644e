using UnityEngine;
using DG.Tweening;

/// <summary>
/// Deals the player's attacks to enemies. PlayerCharacterUI calls StartDamage, then DoAttack for
/// melee or DoDamage and launchProjectile for ranged characters.
/// </summary>
public class CharacterAttack : MonoBehaviour {

	public float MeleeReach = 2.5f;
	public float RangedReach = 20f;
	public float ProjectileSpeed = 40f;

	int damage;
	float projectileDistance;

	/// <summary>
	/// Rolls this swing's damage: the weapon's min..max plus the build's damage bonus.
	/// </summary>
	public void StartDamage()
	{
		CharacterStats stats = GetComponent<CharacterStats>();
		damage = Random.Range(stats.GetWeaponMinDMG(), stats.GetWeaponMaxDMG() + 1) + stats.GetPossibleStats(new int[5])[2];
	}

	/// <summary>
	/// The melee hit: every living enemy within reach in front of the player.
	/// </summary>
	public void DoAttack(bool isSkill, int attackID)
	{
		foreach (CharacterStats enemy in FindObjectsOfType<CharacterStats>())
		{
			Vector3 offset = enemy.transform.position - transform.position;
			offset.y = 0;
			if (enemy.isEnemy && enemy.GetHP() > 0 && offset.magnitude <= MeleeReach && Vector3.Dot(transform.forward, offset.normalized) > 0.5f)
			{
				Hit(enemy);
			}
		}
	}

	/// <summary>
	/// Ranged, the first thing straight ahead within reach is hit, if it is a living enemy.
	/// </summary>
	public void DoDamage(bool isSkill, int attackID, int skill, bool isRanged)
	{
		if (!isRanged)
		{
			DoAttack(isSkill, attackID);
			return;
		}
		RaycastHit hit;
		projectileDistance = RangedReach;
		if (Physics.Raycast(ProjectileStart(), transform.forward, out hit, RangedReach))
		{
			projectileDistance = hit.distance;
			CharacterStats enemy = hit.transform.GetComponent<CharacterStats>();
			if (enemy && enemy.isEnemy && enemy.GetHP() > 0)
			{
				Hit(enemy);
			}
		}
	}

	/// <summary>
	/// The projectile flies forward to what DoDamage hit, or to the end of its reach, then goes.
	/// </summary>
	public void launchProjectile(int attackID)
	{
		GameObject projectile = new GameObject("Projectile" + attackID);
		Vector3 start = ProjectileStart();
		Vector3 direction = transform.forward;
		projectile.transform.position = start;
		DOTween.To(x => projectile.transform.position = start + direction * x, 0, projectileDistance, projectileDistance / ProjectileSpeed).OnComplete(delegate () {
			Destroy(projectile);
		});
	}

	Vector3 ProjectileStart()
	{
		return GetComponent<CharacterController>().bounds.center;
	}

	void Hit(CharacterStats enemy)
	{
		enemy.TakeDamage(damage);
		NotificationManager.instance.AddNotification(NotificationManager.NotificationType.DamageEnemy, damage.ToString(), enemy.transform, Color.white, 0.5f);
		CharacterHUD.instance.UpdateEnemyHealthUI(enemy.name, enemy.GetHP(), enemy.MaxHP);
	}
}
