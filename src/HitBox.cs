/*
 * Limits each hit's damage to this hitbox's maxDamage before passing it to the shared
 * PlayerDamage.
 */
using UnityEngine;

// ==================================================
// ============================================== HITBOX
// ==================================================
public class HitBox : MonoBehaviour 
{
    public float maxDamage;
    public PlayerDamage playerDamage;

	// ==================================================
	// ========================================= PUBLIC - APPLY DAMAGE
	// ==================================================
    public void ApplyDamage(float damage)
    {
        
        // For example, 80 damage with maxDamage 50 applies 50.
        playerDamage.TotalDamage(Mathf.Min(damage, maxDamage));
    }
}
