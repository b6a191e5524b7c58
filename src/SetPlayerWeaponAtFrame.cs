/*
 * Poses a weapon transform and a hat transform for each idle, attack and walk frame from position
 * tables set in the inspector. Each public frame method picks one weapon offset and one hat
 * position. It then sets each rotation either to zero or flipped 180° about Y. Weapon positions
 * are offsets added to this object's own local position, while hat positions are used directly as
 * local positions. The helper methods skip the assignment when the transform already matches.
 */
using UnityEngine;

public class SetPlayerWeaponAtFrame : MonoBehaviour {

	public Transform WeaponHeadTransform, HatHeadTransform;
	public WeaponPositionAtFrame weaponPositions;
	public Vector3[] HatPositionsAtFrame;
	
	Vector3 defaultRot = new Vector3(0, 0, 0);
	Vector3 flipedRot = new Vector3(0, 180, 0);

	public void SetIdle(){
		CheckAndSetLocalWeaponPos(weaponPositions.Idle);
		// HatPositionsAtFrame holds the attack frames at indices 0-3 (index 0 is also idle) and
		// the walk frames at 4-7, so it needs at least eight entries.
		CheckAndSetLocalHatPos(HatPositionsAtFrame[0]);
		SetWeaponRotation(true);
		SetHatRotation(true);
	}

	public void SetAttackFrameAt1(){
		CheckAndSetLocalWeaponPos(weaponPositions.Attack[0]);
		CheckAndSetLocalHatPos(HatPositionsAtFrame[0]);
		SetWeaponRotation(true);
		SetHatRotation(true);
	}
	
	public void SetAttackFrameAt2(){
		CheckAndSetLocalWeaponPos(weaponPositions.Attack[1]);
		CheckAndSetLocalHatPos(HatPositionsAtFrame[1]);
		// Weapon flips on attack frames 2 to 4, but the hat flips only on attack frame 2.
		SetWeaponRotation(false);
		SetHatRotation(false);
	}
	public void SetAttackFrameAt3(){
		CheckAndSetLocalWeaponPos(weaponPositions.Attack[2]);
		CheckAndSetLocalHatPos(HatPositionsAtFrame[2]);
		SetWeaponRotation(false);
		SetHatRotation(true);
	}
	public void SetAttackFrameAt4(){
		CheckAndSetLocalWeaponPos(weaponPositions.Attack[3]);
		CheckAndSetLocalHatPos(HatPositionsAtFrame[3]);
		SetWeaponRotation(false);
		SetHatRotation(true);
	}
	
	
	
	public void SetWalkFrameAt1(){
		CheckAndSetLocalWeaponPos(weaponPositions.Walk[0]);
		CheckAndSetLocalHatPos(HatPositionsAtFrame[4]);
		SetWeaponRotation(true);
		SetHatRotation(true);
	}
	
	public void SetWalkFrameAt2(){
		CheckAndSetLocalWeaponPos(weaponPositions.Walk[1]);
		CheckAndSetLocalHatPos(HatPositionsAtFrame[5]);
		SetWeaponRotation(true);
		SetHatRotation(true);
	}
	public void SetWalkFrameAt3(){
		CheckAndSetLocalWeaponPos(weaponPositions.Walk[2]);
		CheckAndSetLocalHatPos(HatPositionsAtFrame[6]);
		SetWeaponRotation(true);
		SetHatRotation(true);
	}
	public void SetWalkFrameAt4(){
		CheckAndSetLocalWeaponPos(weaponPositions.Walk[3]);
		CheckAndSetLocalHatPos(HatPositionsAtFrame[7]);

		SetWeaponRotation(true);
		SetHatRotation(true);
	}	
	
	public void SetWeaponRotation(bool isDefault){
		// The comparison uses the Euler angles read back from the quaternion, so any reading other
		// than the exact target causes a reassignment.
		if(WeaponHeadTransform.transform.localRotation.eulerAngles != (isDefault ? defaultRot : flipedRot) ){
			WeaponHeadTransform.transform.localRotation= Quaternion.Euler(isDefault ? defaultRot : flipedRot);
			}
	}
	public void CheckAndSetLocalWeaponPos(Vector3 lastPos){
		// Example: with this object at (1,0,0) and an offset of (0.2,0.5,0), the weapon goes to
		// (1.2,0.5,0).
		if(WeaponHeadTransform.localPosition != transform.localPosition + lastPos){
			WeaponHeadTransform.localPosition = transform.localPosition + lastPos;
		}
	}
	public void CheckAndSetLocalHatPos(Vector3 lastPos){
		if(HatHeadTransform.localPosition != lastPos){
			HatHeadTransform.localPosition = lastPos;
		}
	}
	
	public void SetHatRotation(bool isDefault){
		if(HatHeadTransform.transform.localRotation.eulerAngles != (isDefault ? defaultRot : flipedRot) ){
			HatHeadTransform.transform.localRotation= Quaternion.Euler(isDefault ? defaultRot : flipedRot);
		}
	}
	

}
