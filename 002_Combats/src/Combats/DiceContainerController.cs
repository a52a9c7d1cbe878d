/*
 * Tracks the 3D dice a combatant has rolled and turns their results into counts, removals and 2D
 * tokens. RollDice picks attack or defense die prefabs from the role set by SetDiceRole, hands
 * them to the DiceThrower coroutine and appends the landed dice to mDice. From there each die can
 * be discarded, burnt or removed. Burnt dice still count toward CountTotalSuccessfulDice, while
 * discarded ones count toward nothing. Success is read either from a die's SkillMappingController
 * result or from its shown number against DieController.SUCCESS_MIN_VALUE. Clear animates away the
 * dice still in mDice and the combat tokens, then empties every list before the next roll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DiceMaster;
using System.Linq;

namespace Combats
{
	public class DiceContainerController : MonoBehaviour
	{

        #region --IDs
        /// <summary>
        /// These IDs are passed to DiceProvider.GetDie. RollDice uses the regular ID of the current
        /// role for the main amount and the other ID for opAmount.
        /// </summary>
        public static string ATTACK_D6_REGULAR_ID = "die_attack_0";
        public static string ATTACK_D6_ALL_SUCESS_ID = "die_attack_99";
        public static string DEFENSE_D6_REGULAR_ID = "die_defense_0";
        public static string DEFENSE_D6_ALL_SUCESS_ID = "die_defense_99";
        #endregion

        public static float DICE_ATTACK_SPEED = 0.5f;
        public static float DICE_DEFENSE_SPEED = 0.3f;
        /// <summary>
        /// This is the shrink duration of every animated removal. DICE_SPAWN_TIME_OFFSET bounds a
        /// random delay in both directions, so dice leave staggered, with delays anywhere from -0.1
        /// to 0.1 seconds.
        /// </summary>
        public static float DICE_SPAWN_TIME = 0.25f;
        public static float DICE_SPAWN_TIME_OFFSET = 0.1f;

        public DiceProvider DiceProvider;
        public DiceThrower diceThrower;
        public CombatToken SkillToken;
        public Camera diceCamera;

        /// <summary>
        /// Static, so the sorting order keeps rising across all containers and is not reset by
        /// Clear; each new token draws above every earlier one.
        /// </summary>
        private static int token_effect_order;
        /// <summary>
        /// Dice still in play; the lists below hold dice moved out of it by BurnDie and DiscardDie.
        /// </summary>
        private List<Transform> mDice = new List<Transform>();
        private List<Transform> mBurntDice = new List<Transform>();
        private List<Transform> mDiscardedDice = new List<Transform>();
        private List<FighterController> mAttackedFighters = new List<FighterController>();
        private List<Transform> mCombatTokens = new List<Transform>();

        private DieType mDiceRole;

        void Start ()
        {
            // Called once here so that Convert3DDiceToSprite can Spawn SkillToken instances later.
            this.SkillToken.CreatePool( 3 );
        }

        /// <summary>
        /// Determines whether this instance has dice.
        /// </summary>
        public bool HasDice ()
        {
            return ( mDice.Count > 0 );
        }

        /// <summary>
        /// Determines whether this instance has dice of type effect.
        /// </summary>
        public bool HasDice ( SkillEffect skill )
        {
            // Asks for at most one match, so the scan stops at the first die mapped to this
            // effect.
            return ( GetSuccessfulDice( skill, 1 ).Count > 0 );
        }

        /// <summary>
        /// Determines whether this instance has any of the specified skills.
        /// </summary>
        public bool HasAnyDice ( SkillEffect[] skills )
        {
            bool hasDice = false;

            var skillIndex = 0;
            // With no dice the skills are not scanned, and an empty skills array also gives false.
            // The loop stops at the first skill that has a matching die.
            if ( HasDice() ) {
                while ( !hasDice && skillIndex < skills.Length ) {
                    hasDice = HasDice( skills[skillIndex] );
                    skillIndex++;
                }
            }
            return ( hasDice );
        }

        /// <summary>
        /// Gets the succesful dice.
        /// </summary>
        public List<DieController3d> GetSuccessfulDice ( SkillEffect skill, int maxAmount = int.MaxValue )
        {
            var result = new List<DieController3d>();
            // Caps the target so the loop can end early. Example: five dice with maxAmount 2, and
            // dice 1 and 3 mapped to the effect; the loop ends after index 3 and index 4 is never
            // read.
            var amount = Mathf.Min( maxAmount, mDice.Count );
            SkillMappingController skillMapping = null;
            DieController3d die = null;
            var index = 0;

            while ( result.Count < amount && index < mDice.Count ) {
                skillMapping = mDice[index].GetComponent<SkillMappingController>();
                // Dice without a SkillMappingController, or with a different result effect, are
                // skipped.
                if ( skillMapping != null && skillMapping.GetResultEffect() == skill ) {
                    die = skillMapping.transform.GetComponent<DieController3d>();
                    if ( die != null ) {
                        result.Add( die );
                    }
                }
                index++;
            }
            return ( result );
        }

        /// <summary>
        /// Sets the dice role.
        /// </summary>
        /// <param name="role">Dice role.</param>
        public void SetDiceRole ( DieType role )
        {
            mDiceRole = role;
        }

        /// <summary>
        /// Rolls the dice.
        /// </summary>
		public IEnumerator RollDice ( int amount, int opAmount = 0 )
		{
            var diceAmount = new Dictionary<DieController3d, int>();
            // Any role other than DieType.Attack, including the default before SetDiceRole is
            // called, selects the defense IDs.
            var regularDieId = mDiceRole == DieType.Attack ? ATTACK_D6_REGULAR_ID : DEFENSE_D6_REGULAR_ID;
            var opDieId = mDiceRole == DieType.Attack ? ATTACK_D6_ALL_SUCESS_ID : DEFENSE_D6_ALL_SUCESS_ID;

            DieController3d regularDie = DiceProvider.GetDie( regularDieId );
            DieController3d opDie = DiceProvider.GetDie( opDieId );
            // Both prefabs go into one dictionary keyed by prefab, so a single ThrowDice call
            // throws them together. An amount of zero throws none of that kind.
            diceAmount.Add( regularDie, amount );
            diceAmount.Add( opDie, opAmount );

            Coroutine<List<Transform>> routine = this.StartCoroutine<List<Transform>>( diceThrower.ThrowDice( diceAmount ) );
			yield return routine.coroutine;
            // The list that ThrowDice yields last is read from routine.Value. Dice are appended,
            // so repeated rolls accumulate until Clear.
            mDice.AddRange( routine.Value );
		}

        /// <summary>
        /// Rolls the given amount of each die.
        /// </summary>
        public IEnumerator RollDice ( Dictionary<DieController3d, int> diceAmount )
        {
            // Same flow as the role-based overload, but the caller chooses the prefabs and
            // amounts.
            Coroutine<List<Transform>> routine = this.StartCoroutine<List<Transform>>( diceThrower.ThrowDice( diceAmount ) );
            yield return routine.coroutine;
            mDice.AddRange( routine.Value );
        }

        /// <summary>
        /// Removes the die.
        /// </summary>
        public DieController3d RemoveDie ( int value )
        {
            DieController3d dieController = null;
            int searchedIndex = -1;
            // Takes the first die in mDice order whose shown number equals value, skipping null
            // entries. If none matches, nothing changes and null is returned.
            for ( int i = 0; i < mDice.Count; i++ ) {
                if ( mDice[i] != null ) {
                    Dice d = mDice[i].GetSafeComponent<Dice>();
                    if ( d.GetShownNumber() == value ) {
                        dieController = d.gameObject.GetSafeComponent<DieController3d>();
                        searchedIndex = i;
                        break;
                    }
                }
            }

            if ( searchedIndex >= 0 ) {
                mDice.RemoveAt( searchedIndex );
                dieController.Remove( DICE_SPAWN_TIME, Random.Range( -DICE_SPAWN_TIME_OFFSET, DICE_SPAWN_TIME_OFFSET ) );
            }
            return ( dieController );
        }

        /// <summary>
        /// Discards the die.
        /// </summary>
        public bool DiscardDie ( DieController3d die )
        {
            bool discarded = false;
            // Only dice still in mDice can be discarded; a burnt or already discarded die returns
            // false. A discarded die leaves every success count, but RemoveDie(DieController3d)
            // can still remove it.
            if ( mDice.Remove( die.transform ) ) {
                mDiscardedDice.Add( die.transform );
                discarded = true;
            }
            return ( discarded );
        }

        /// <summary>
        /// Removes the die.
        /// </summary>
        public bool RemoveDie ( DieController3d die, bool immediate = false )
        {
            bool removed = false;

            // Looks in mDice first, then in the discarded list. Burnt dice are not matched and
            // return false with no animation.
            if ( mDice.Remove( die.transform ) || mDiscardedDice.Remove( die.transform ) ) {
                if ( immediate ) {
                    // Zero time and zero delay make the die shrink and recycle at once instead of
                    // after the staggered animation.
                    die.Remove( 0.0f, 0.0f );
                }
                else {
                    die.Remove( DICE_SPAWN_TIME, Random.Range( -DICE_SPAWN_TIME_OFFSET, DICE_SPAWN_TIME_OFFSET ) );
                }
                removed = true;
            }
            return ( removed );
        }

        /// <summary>
        /// Counts the total successful dice.
        /// </summary>
        public int CountTotalSuccessfulDice ()
        {
            // Success means a shown number of at least DieController.SUCCESS_MIN_VALUE. Example:
            // mDice showing 6, 2 and 5 plus one burnt die showing 5 gives 3 here and 2 from
            // CountRemainingSuccessfulDice.
            return ( CountSuccesfulDice( mDice ) + CountSuccesfulDice( mBurntDice ) );
        }

        /// <summary>
        /// Counts the successful dice.
        /// </summary>
        public int CountRemainingSuccessfulDice ()
        {
            return ( CountSuccesfulDice( mDice ) );
        }

        /// <summary>
        /// Counts the affected fighters.
        /// </summary>
        public int CountAffectedFighters ()
        {
            return ( mAttackedFighters.Count );
        }

        /// <summary>
        /// Counts a fighter struck by one of these dice.
        /// </summary>
        public void AddAttackedFighter ( FighterController fighter )
        {
            // There is no duplicate check, so adding the same fighter twice counts it twice in
            // CountAffectedFighters.
            mAttackedFighters.Add( fighter );
        }

        /// <summary>
        /// Gets the succesful dice.
        /// </summary>
        public List<DieController3d> GetSuccessfulDice ( int amount )
        {
            var result = new List<DieController3d>();
            // Unlike the skill overload, success here is judged by the shown number, not by
            // SkillMappingController. Capping at the remaining successes lets the loop stop after
            // the last one; asking for 3 with only 2 successes returns 2.
            var amountToConsider = Mathf.Min( amount, CountRemainingSuccessfulDice() );
            var index = 0;

            while ( result.Count < amountToConsider && index < mDice.Count ) {
                var die = mDice[index].GetSafeComponent<Dice>();
                if ( die != null && die.GetShownNumber() >= DieController.SUCCESS_MIN_VALUE ) {
                    var dieController = die.GetComponent<DieController3d>();
                    if ( dieController != null ) {
                        result.Add( dieController );
                    }
                }
                index++;
            }
            return ( result );
        }

        /// <summary>
        /// Gets the dice values.
        /// </summary>
        public List<int> GetDiceValues ()
        {
            var values = new List<int>();
            // Gives one value per die, in mDice order.
            foreach ( var dieTransform in mDice ) {
                values.Add( dieTransform.GetSafeComponent<Dice>().GetShownNumber() );
            }
            return ( values );
        }

        /// <summary>
        /// Clears the unsuccessful dice.
        /// </summary>
        public void ClearUnsuccessfulDice ()
        {
            // Matches are collected first and removed after the loop, because removing from mDice
            // while indexing it would skip the element after each removal.
            var toRemove = new List<Transform>();
            for ( int i = 0; i < mDice.Count; i++ ) {
                var die = mDice[i];
                if ( die != null ) {
                    var skillMapping = die.GetComponent<SkillMappingController>();
                    // A null result effect marks the die as unsuccessful. Dice without a
                    // SkillMappingController are kept.
                    if ( skillMapping != null && skillMapping.GetResultEffect() == null ) {
                        var d3d = die.GetSafeComponent<DieController3d>();
                        d3d.Remove( DICE_SPAWN_TIME, Random.Range( -DICE_SPAWN_TIME_OFFSET, DICE_SPAWN_TIME_OFFSET ) );
                        toRemove.Add( die );
                    }
                }
            }
            for ( int i = 0; i < toRemove.Count; i++ ) {
                mDice.Remove( toRemove[i] );
            }
        }

        /// <summary>
        /// Clear dice
        /// </summary>
        public void Clear ()
        {
            // Only dice still in mDice are animated away; burnt and discarded dice are just
            // dropped from their lists below.
            foreach ( var die in mDice ) {
                if ( die != null ) {
                    var d3d = die.GetSafeComponent<DieController3d>();
                    d3d.Remove( DICE_SPAWN_TIME, Random.Range( -DICE_SPAWN_TIME_OFFSET, DICE_SPAWN_TIME_OFFSET ) );
                }
            }

            // ClearCombatTokens animates the tokens but leaves mCombatTokens filled, which is why
            // the list is emptied here.
            ClearCombatTokens();

            mDice.Clear();
            mBurntDice.Clear();
            mDiscardedDice.Clear();
            mAttackedFighters.Clear();
            mCombatTokens.Clear();
        }

        /// <summary>
        /// Clears the combat tokens.
        /// </summary>
        public void ClearCombatTokens ()
        {
            foreach ( var token in mCombatTokens ) {
                var ct = token.GetSafeComponent<CombatToken>();
                ct.Remove( DICE_SPAWN_TIME, Random.Range( -DICE_SPAWN_TIME_OFFSET, DICE_SPAWN_TIME_OFFSET ) );
            }
        }

        /// <summary>
        /// Converts a field position to a position in the dice camera's space.
        /// </summary>
        public Vector3 FieldToDiePosition ( Vector3 position )
        {
            // The main camera's viewport point, with its depth in z, is reprojected through the
            // dice camera, so a field point lands under the same screen spot in dice space. The
            // height is then forced to 5.0 whatever depth it came from.
            var result = Camera.main.WorldToViewportPoint( position );
            result = diceCamera.ViewportToWorldPoint( result );
            result.y = 5.0f;
            return ( result );
        }

        /// <summary>
        /// Converts the dice to a 2d sprite.
        /// </summary>
        public IEnumerator Convert3DDiceToSprite ( GameObject die, Sprite spriteToken )
        {
            die.Recycle();
            if ( spriteToken != null ) {
                // The token is placed where the die appears on screen: dice camera world to
                // viewport, then main camera viewport to world, flattened to z 0.
                Vector3 position = diceCamera.WorldToViewportPoint( die.transform.position );
                position = Camera.main.ViewportToWorldPoint( position );
                position.z = 0.0f;
                // Tokens are parented to this container and tracked in mCombatTokens so that
                // ClearCombatTokens and Clear can remove them. A null spriteToken makes no token.
                var token = SkillToken.Spawn( transform, position, Quaternion.identity );
                token.SetSprite( spriteToken );
                token.TokenSprite.sortingOrder = token_effect_order++;
                mCombatTokens.Add( token.transform );
            }
            
            // Yields a single frame so the method runs as a coroutine.
            yield return null;
        }

        /// <summary>
        /// Convert2s the 3D position.
        /// </summary>
        public Vector3 Convert3DPositionTo2D ( Vector3 position )
        {
            // This is the inverse of FieldToDiePosition's projection, with z flattened to 0
            // instead of fixing the height.
            var result = diceCamera.WorldToViewportPoint( position );
            result = Camera.main.ViewportToWorldPoint( result );
            result.z = 0.0f;
            return ( result );
        }

        /// <summary>
        /// Counts the succesful dice
        /// </summary>
        private int CountSuccesfulDice ( List<Transform> diceList )
        {
            int count = 0;
            foreach ( var dieTransform in diceList ) {
                if ( dieTransform != null ) {
                    var die = dieTransform.GetSafeComponent<Dice>();
                    if ( die.GetShownNumber() >= DieController.SUCCESS_MIN_VALUE ) {
                        count++;
                    }
                }
            }
            return ( count );
        }

        /// <summary>
        /// Burns the die.
        /// </summary>
        public void BurnDie ( Transform die )
        {
            // Only a die still in mDice is moved. Burnt dice still count toward
            // CountTotalSuccessfulDice but not toward CountRemainingSuccessfulDice, and
            // RemoveDie(DieController3d) will not find them.
            if ( mDice.Remove( die ) ) {
                mBurntDice.Add( die );
            }
        }
    }
}
