/*
 * Carries four mission-wave values (type, master id, current key and an int named
 * ReturnInformationBlob) as a Model, with plain get/set properties and a copy constructor.
 */
namespace Battle.TBC.Remote {
	class MissionWaveUpdate : Model {
		private int missionType;
		public int MissionType { get { return missionType; } set { missionType = value; } }

		private int missionMasterId;
		public int MissionMasterId { get { return missionMasterId; } set { missionMasterId = value; } }

		private string currentKey;
		public string CurrentKey { get { return currentKey; } set { currentKey = value; } }

		private int returnInformationBlob;
		public int ReturnInformationBlob { get { return returnInformationBlob; } set { returnInformationBlob = value; } }

		public MissionWaveUpdate(MissionWaveUpdate origin) : base(origin) {
			// With a null origin the base constructor still runs, and every field here keeps its
			// default of 0 or null.
			if(origin == null) return;
			missionType = origin.missionType;
			missionMasterId = origin.missionMasterId;
			currentKey = origin.currentKey;
			returnInformationBlob = origin.returnInformationBlob;
		}
		public MissionWaveUpdate() : base() { }
	}
}
