using UnityEngine;

using Battle.TBC;

namespace Battle
{
    public class BusyAnimSetter : StateMachineBehaviour 
    {//    OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
        //    OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
        //    OnStateExit is called when a transition ends and the state machine finishes evaluating this state

        public bool setEntryEnd;
        public bool setAtkEnd;
        public bool setHitEnd;
        public bool setDefEnd;
        public bool setSkillEnd;
        public bool setChargeEnd;
        public bool setDeadEnd;
        public bool setRecoverEnd;
        public bool setVictoryEnd;
        public bool setJumpBackEnd = false;
        
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
        {
            
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
        {
            BattleCharacter character;
            try
            {
                character = animator.transform.parent.GetComponent<BattleCharacter>();
                if (character == null)
                    character = animator.transform.GetComponent<BattleCharacter>();
            }
            catch (System.Exception)
            {
                character = animator.transform.GetComponent<BattleCharacter>();
            }

            if (setEntryEnd)
            {
            }
            if (setAtkEnd)
            {
                character.AttackComplete();
            }
            if (setHitEnd)
            {
                character.HitEnd();
            }
            if (setDefEnd)
            {
                character.DefenceEnd();
            }
            if (setSkillEnd)
            {
                character.AttackComplete();
            }
            if (setChargeEnd)
            {
                character.ChargeEnd();
            }
            if (setDeadEnd)
            {
            }
            if (setRecoverEnd)
            {

            }
            if (setVictoryEnd)
            {
                character.VictoryEnd();
            }
            if (setJumpBackEnd)
            {
                
            }
        }
    }
}
