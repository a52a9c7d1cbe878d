/*
 * Throws physical dice and reports when every one has come to rest. ThrowDice runs AddDice for
 * each prefab in turn. AddDice spawns each die at a warped or own throw point, parents it under a
 * shared history object, wires its show-number and fell-off events back here, and attaches a
 * Thrower and Spinner copied from this object's settings. OnShowNumber counts landed dice until
 * the count reaches the number thrown, and then the list of dice is yielded. A die that falls
 * below height zero is moved back to a throw point, and debug mode throws on a mouse click.
 */
using UnityEngine;
using System.Collections;
using DiceMaster;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Lets Inspector listeners receive each Dice as it is thrown.
/// </summary>
[System.Serializable]
public class DiceThrowEvent : UnityEvent<Dice> 
{
}

namespace Combats
{
    public class DiceThrower : MonoBehaviour
    {
        public bool debug;
        public int numDice = 11;
        public float secondsBetweenThrows = 0.5f;
        public float presserDisplacementTime = 1.0f;
        public DieController3d attackDie;
        public DieController3d attackDieOP;
        public DieController3d defenseDie;
        public DieController3d defenseDieOP;

        public Transform presser;
        public Vector3 targetPresserPosition;

        public UnityEvent OnStartThrowing = new UnityEvent();
        public DiceThrowEvent OnDiceThrown = new DiceThrowEvent();
        public UnityEvent OnFinishThrowing = new UnityEvent();

        private DiceMaster.Thrower thrower = null;
        private DiceMaster.Spinner spinner = null;
        private int mFinishedDice;
        private Vector3 presserOriginalPosition;
        public bool throwing;

        public Transform diceHistory;
        private PositionWarper warper;

        // Use this for initialization
        void Start()
        {
            // Only these two prefabs get CreatePool here; the OP prefabs are spawned without it.
            attackDie.CreatePool( 5 );
            defenseDie.CreatePool( 5 );

            // This sibling object under the same parent collects every spawned die, so RecycleDice
            // can find them all before the next debug throw.
            var diceHistoryObj = new GameObject( gameObject.name + "´s DiceHistory" );
            diceHistory = diceHistoryObj.transform;
            diceHistory.SetParent( transform.parent );

            // The components on this object serve as templates; AttachThrower and AttachSpinner
            // copy their settings onto each die.
            thrower = gameObject.GetSafeComponent<DiceMaster.Thrower>();
            spinner = gameObject.GetSafeComponent<DiceMaster.Spinner>();
            warper = gameObject.GetSafeComponent<PositionWarper>();

            presserOriginalPosition = presser.position;
        }

        void Update()
        {
            // Debug only: the throwing flag blocks a second throw while one is running.
            if ( Input.GetMouseButtonDown( 0 ) && debug ) {
                if ( !throwing ) {
                    Throw();
                }
            }
        }

        [ContextMenu( "Throw Dice" )]
        void Throw()
        {
            RecycleDice();

            var diceAmount = new Dictionary<DieController3d, int>();
            diceAmount.Add( attackDie, numDice );

            StartCoroutine( ThrowDice( diceAmount ) );
        }

        /// <summary>
        /// Throws all dice
        /// </summary>
        public IEnumerator ThrowDice( Dictionary<DieController3d, int> diceAmount )
        {
            // mFinishedDice is a single counter per thrower and is reset here, so overlapping
            // ThrowDice calls would share it.
            throwing = true;
            mFinishedDice = 0;
            OnStartThrowing.Invoke();
            List<Transform> result = new List<Transform>();

            foreach ( var diceAmountTuple in diceAmount ) {
                // Prefab batches run one after another. Dice from earlier batches may land in the
                // meantime, and they are already counted.
                Coroutine<List<Transform>> routine = this.StartCoroutine<List<Transform>>( AddDice( diceAmountTuple.Key, diceAmountTuple.Value ) );
                yield return routine.coroutine;
                result.AddRange( routine.Value );
            }

            // Until every die has come to rest and shown its number
            while ( mFinishedDice < result.Count ) {
                yield return null;
            }
            // Reached, for example, after five onShowNumber calls for three regular and two OP
            // dice.
            throwing = false;
            OnFinishThrowing.Invoke();

            // The final yielded value is the list of thrown dice that callers read back.
            yield return result;
        }

        /// <summary>
        /// Adds all the dice
        /// </summary>
        IEnumerator AddDice( DieController3d diePrefab, int amount )
        {
            List<Transform> diceList = new List<Transform>();

            for ( int i = 0; i < amount; i++ ) {
                Vector3 throwingPoint;
                // Warp is called for each die and its target's position is read afterwards.
                // Without a PositionWarper, every die starts at this object's position.
                if ( warper != null ) {
                    warper.Warp();
                    throwingPoint = warper.target.position;
                }
                else {
                    throwingPoint = this.transform.position;
                }

                var newDie = diePrefab.Spawn( throwingPoint );
                var controller = newDie.gameObject.GetSafeComponent<Dice>();
                newDie.transform.SetParent( diceHistory );

                // Clearing first leaves a single listener on a die that comes back from Spawn with
                // earlier listeners still attached; a doubled listener would count one landing
                // twice.
                controller.onShowNumber.RemoveAllListeners();
                controller.onShowNumber.AddListener( OnShowNumber );

                newDie.OnDieFellOff.RemoveAllListeners();
                newDie.OnDieFellOff.AddListener( OnDieFellOff );

                AttachThrower( newDie.gameObject );
                AttachSpinner( newDie.gameObject );

                diceList.Add( newDie.transform );

                if ( OnDiceThrown != null ) {
                    OnDiceThrown.Invoke( controller );
                }

                // The wait also follows the last die, so a batch of n dice takes n times
                // secondsBetweenThrows.
                yield return new WaitForSeconds( secondsBetweenThrows );
            }
            yield return diceList;
        }

        /// <summary>
        /// Ons the die fell off.
        /// </summary>
        private void OnDieFellOff ( DieController3d die )
        {
            Debug.LogWarning( "Die fellOff!!!" );
            RethrowDie( die.transform );
        }

        /// <summary>
        /// Rethrows the die.
        /// </summary>
        private void RethrowDie ( Transform die )
        {
            Vector3 throwingPoint;
            if ( warper != null ) {
                warper.Warp();
                throwingPoint = warper.target.position;
            }
            else {
                throwingPoint = this.transform.position;
            }

            // Only the position changes; the rigidbody keeps its current velocity.
            die.transform.position = throwingPoint;
        }

        /// <summary>
        /// Attachs the thrower.
        /// </summary>
        private void AttachThrower ( GameObject die )
        {
            DiceMaster.Thrower newThrower = die.AddComponent<DiceMaster.Thrower>();
            // The copied settings come from this object's template Thrower, and Trigger is called
            // right after copying them.
            newThrower.autoDestroy = true;
            newThrower.direction = thrower.direction;
            newThrower.randomDirectionOffset = thrower.randomDirectionOffset;
            newThrower.throwStrength = thrower.throwStrength;
            newThrower.Trigger();
        }

        /// <summary>
        /// Attachs the spinner.
        /// </summary>
        private void AttachSpinner ( GameObject die )
        {
            DiceMaster.Spinner newSpinner = die.AddComponent<DiceMaster.Spinner>();
            newSpinner.axis = spinner.axis;
            newSpinner.spinTorque = spinner.spinTorque;
            newSpinner.randomAxisOffset = spinner.randomAxisOffset;
            newSpinner.autoDestroy = true;
            newSpinner.Trigger();
        }

        /// <summary>
        /// Listen Die.onshowNumber
        /// </summary>
        private void OnShowNumber ( int number )
        {
            // The number itself is ignored; ThrowDice only needs the count of landed dice.
            mFinishedDice++;
        }

        /// <summary>
        /// Recycles the dice.
        /// </summary>
        private void RecycleDice ()
        {
            // Children are copied to a list first so the hierarchy can change while each die is
            // recycled.
            var toRecycle = new List<Transform>();
            foreach ( Transform child in diceHistory ) {
                toRecycle.Add( child );
            }
            foreach ( Transform die in toRecycle ) {
                die.Recycle();
            }
        }

        /// <summary>
        /// Sets all Dice UnRotable
        /// </summary>
        void SetAllDiceUnRotable ( List<Transform> dice )
        {
            foreach ( Transform transformDie in dice ) {
                var die = transformDie.gameObject.GetSafeComponent<DieController3d>();
                // Infinite angular drag stops the die from turning.
                die.SetRotable( false );
            }
        }
    }
}
