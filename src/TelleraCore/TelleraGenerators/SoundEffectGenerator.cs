/*
 * Plays sound effects picked at random from five public static lists, which other code must fill.
 * A category whose list is empty plays nothing, except for evolve. Most categories play at volume
 * 0.3 with a random pitch, while card sounds play with default settings. The evolve sound is two
 * different hit sounds played together at fixed, falling pitches.
 */
using System.Collections.Generic;
using System.Linq;
using Tellera.GameFramework.FrameworkCalculators;
using Tellera.TelleraCore.DataAccess;
using Tellera.TelleraCore.TelleraObjects.Creature;
using Tellera.TelleraCore.TelleraObjects.Items;
using Tellera.TelleraCore.TelleraObjects.User;
using Microsoft.Xna.Framework.Audio;

namespace Tellera.TelleraCore.TelleraGenerators
{
    static class SoundEffectGenerator
    {

        public static List<SoundEffect> HitSoundEffects = new List<SoundEffect>();
        public static List<SoundEffect> ImpactSoundEffects = new List<SoundEffect>();
        public static List<SoundEffect> SwingSoundEffects = new List<SoundEffect>();
        public static List<SoundEffect> CardSoundEffects = new List<SoundEffect>();
        public static List<SoundEffect> PoopSoundEffects = new List<SoundEffect>();

        public static void PlayEvolveSoundEffect()
        {
            // Keeps redrawing the second sound until its name differs from the first, so
            // HitSoundEffects must hold at least two differently named sounds.
            var soundList = new List<SoundEffect> {RandomNumberCalculator.RandomEntryFromList(HitSoundEffects), RandomNumberCalculator.RandomEntryFromList(HitSoundEffects)};
            while (soundList[0].Name == soundList[1].Name)
            {
                soundList[1] = RandomNumberCalculator.RandomEntryFromList(HitSoundEffects);
            }

            // This value is passed as the pitch argument of Play, so the two sounds play at
            // pitches -0.4 and -0.6 with full volume and centred pan.
            var angle = -0.4f;
            foreach (var sound in soundList)
            {
                sound.Play(1f, angle, 0);
                angle -= 0.2f;
            }
        }

        public static void PlaySwingSoundEffect()
        {
            PlayRandomSoundFromList(SwingSoundEffects, true);
        }

        public static void PlayHitSoundEffect()
        {
            PlayRandomSoundFromList(HitSoundEffects, true);
        }

        public static void PlayImpactSoundEffect()
        {
            PlayRandomSoundFromList(ImpactSoundEffects, true);
        }

        public static void PlayCardSoundEffect()
        {
            PlayRandomSoundFromList(CardSoundEffects, false);
        }

        public static void PlayPoopSoundEffect()
        {
            PlayRandomSoundFromList(PoopSoundEffects, true);
        }

        private static void PlayRandomSoundFromList(List<SoundEffect> soundList, bool random)
        {
            if (!soundList.Any())
            {
                return;
            }

            var selectedSound = RandomNumberCalculator.RandomEntryFromList(soundList);

            // Sounds marked random play quietly with a varied pitch, and the others play with
            // Play()'s defaults.
            if (random)
            {
                RandomizeSoundEffect(selectedSound);
            }
            else
            {
                selectedSound.Play();
            }
        }

        private static void RandomizeSoundEffect(SoundEffect sound)
        {
            // A pitch between -0.5 and 0.5 is up to half an octave up or down. It plays at volume
            // 0.3 with centred pan.
            var pitch = RandomNumberCalculator.RandomNext(-0.5f, 0.5f);

            sound.Play(0.3f, pitch, 0);
        }
    }
}
