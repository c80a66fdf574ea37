// Stand-in for the third-party racing kit (RacingGameKit): the race manager, racer registration, race HUD
// and car components the game reads. Driving, AI and standings are the host's input: it sets the fields.
using System.Collections.Generic;
using UnityEngine;

namespace RacingGameKit {
    public enum RaceTypeEnum { Circuit, LapKnockout, TimeAttack }

    public class Race_Manager : MonoBehaviour {
        public RaceTypeEnum RaceType;
        public int RaceLaps;
        public bool IsRaceStarted, IsRaceFinished;
        public float TimeTotal, TimeNextCheckPoint;
        public List<Racer_Register> RegisteredRacers = new List<Racer_Register>();

        public void StartRace() {
            IsRaceStarted = true;
        }

        // The race clock runs while the race does; in TimeAttack the checkpoint time counts down
        // and, when it runs out, every racer is finished.
        void Update() {
            if (!IsRaceStarted || IsRaceFinished)
                return;
            TimeTotal += Time.deltaTime;
            if (RaceType != RaceTypeEnum.TimeAttack)
                return;
            TimeNextCheckPoint -= Time.deltaTime;
            if (TimeNextCheckPoint > 0)
                return;
            TimeNextCheckPoint = 0;
            IsRaceFinished = true;
            foreach (var racer in RegisteredRacers)
                racer.IsRacerFinished = true;
        }
    }

    public class RacerDetail {
        public float RacerStanding;
        public int RacerLap;
    }

    public class Racer_Register : MonoBehaviour {
        public bool IsRacerFinished, IsWrongWay;
        public RacerDetail RacerDetail = new RacerDetail();

        void Awake() {
            FindObjectOfType<Race_Manager>().RegisteredRacers.Add(this);
        }
    }

    public class RaceUIMobileSample : MonoBehaviour {
        public bool ShowCountdownWindow;
    }
}

namespace RacingGameKit.RGKCar {
    public class RGKCar_Engine : MonoBehaviour {
        public float SpeedAsKM => GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
    }

    public class RGKCar_Nitro : MonoBehaviour {
        public float NitroLeft, NitroLevel;
    }

    public class RGKCar_CarAudioAdvanced : MonoBehaviour {
        public bool Muted;

        public void MuteAudio(bool mute) {
            Muted = mute;
        }
    }
}

namespace RacingGameKit.RGKCar.CarControllers {
    public class RGKCar_UserControl : MonoBehaviour {
        public bool AutoThrottle, TiltSteer;

        // Upright and at rest where the car is, keeping its heading.
        public void RecoverCar() {
            Recover(transform.position, Quaternion.Euler(new Vector3(0, transform.rotation.eulerAngles.y, 0)));
        }

        public void RecoverCar(Transform target) {
            Recover(target.position, target.rotation);
        }

        void Recover(Vector3 position, Quaternion rotation) {
            transform.position = position;
            transform.rotation = rotation;
            GetComponent<Rigidbody>().velocity = new Vector3();
        }
    }
}
