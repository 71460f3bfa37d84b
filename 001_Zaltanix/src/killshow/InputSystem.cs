/*
 * Writes the local player's joystick input into that character's AI model each frame.
 * SetLocalCharacter must run first: it finds the attack and AI models by the character's entity id
 * and moves the audio listener. Enable, Disable, Pause and Resume only gate UpdateSystem.
 */
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// The local player's joysticks drive its character's input model: the move joystick its
    /// movement, the aim joystick (dragged from a skill button) the aim of the selected skill. A
    /// skill tapped without aiming goes toward the closest enemy in sight.
    /// </summary>
    public class InputSystem
    {
        [Inject]
        private GameController _gameController;
        [Inject]
        private AttackSystem _attackSystem;
        [Inject]
        private AISystem _aiSystem;

        private bool _isEnabled;
        private bool _isPaused;

        public CharacterController localCharacter { get; private set; }
        public AttackModel localCharacterAttackModel { get; private set; }
        public AIModel localCharacterAIModel { get; private set; }

        public ETCJoystickWithArea moveJoystick
        {
            get { return _gameController.moveJoystick; }
        }

        public ETCJoystickSwap aimJoystick
        {
            get { return _gameController.aimJoystick; }
        }

        public void SetLocalCharacter(CharacterController character)
        {
            // The old character's audio listener is turned off before another character takes its
            // place.
            if (localCharacter != null && localCharacter.FMODListener != null)
            {
                localCharacter.DisableAudioListener();
            }
            localCharacter = character;
            // A null character clears both models, which makes UpdateSystem return at once.
            if (character == null)
            {
                localCharacterAttackModel = null;
                localCharacterAIModel = null;
                return;
            }
            int id = character.entityController.model.id;
            localCharacterAttackModel = _attackSystem.GetModel(id);
            localCharacterAIModel = _aiSystem.GetModel(id);
            if (character.FMODListener != null)
            {
                character.EnableAudioListener();
            }
        }

        public void Enable()
        {
            _isEnabled = true;
            _isPaused = false;
        }

        public void Disable()
        {
            _isEnabled = false;
        }

        public void Pause()
        {
            _isPaused = true;
            if (localCharacterAIModel != null)
            {
                // Zeroing the move direction stops the character. UpdateSystem no longer writes it
                // while paused, so the last joystick direction would otherwise stay.
                localCharacterAIModel.moveDirection = Vector3.zero;
            }
        }

        public void Resume()
        {
            _isPaused = false;
        }

        public void UpdateSystem()
        {
            AIModel input = localCharacterAIModel;
            if (!_isEnabled || _isPaused || input == null || moveJoystick == null)
            {
                return;
            }
            Vector2 move = moveJoystick.axis;
            // The joystick's 2D axis is laid on the ground plane: x stays x, and y becomes z.
            input.moveDirection = new Vector3(move.x, 0f, move.y);

            if (aimJoystick.isSwiping)
            {
                input.attackState = EAttackInputState.Swipe;
                Vector2 aim = aimJoystick.axis;
                // A swipe held at the stick's centre keeps the previous aim.
                if (aim.sqrMagnitude > 0f)
                {
                    input.attackDirection = new Vector3(aim.x, 0f, aim.y).normalized;
                    SkillModel selected = localCharacterAttackModel.selectedSkill;
                    float range = selected != null ? selected.GetRange() : 0f;
                    // The target lies along the aim at the skill's range, scaled by how far the
                    // stick is pushed, capped at 1. With range 6 and an axis of magnitude 0.5 it
                    // is 3 units away; with no skill selected it is the character's own position.
                    input.attackPosition = localCharacter.entityController.realEntityTransform.position + input.attackDirection * range * Mathf.Min(aim.magnitude, 1f);
                }
            }
            else if (input.attackState == EAttackInputState.Tap)
            {
                AutoAim(input);
            }
        }

        private void AutoAim(AIModel input)
        {
            SkillModel selected = localCharacterAttackModel.selectedSkill;
            SightController sight = localCharacter.entityController.entityReferences.sightController;
            if (selected == null || !selected.doAutoAim || sight == null)
            {
                return;
            }
            // Only enemies within the skill's range count; if none is found, the previous aim
            // stays.
            EntityController enemy = sight.sightSystem.GetClosestEnemy(sight.model, true, selected.GetRange());
            if (enemy != null)
            {
                Vector3 position = localCharacter.entityController.realEntityTransform.position;
                Vector3 direction = enemy.realEntityTransform.position - position;
                // Height is dropped so the direction stays flat, while the target position keeps
                // the enemy's own height.
                direction.y = 0f;
                input.attackDirection = direction.normalized;
                input.attackPosition = enemy.realEntityTransform.position;
            }
        }
    }
}
