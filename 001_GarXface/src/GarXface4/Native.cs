namespace GarXface4
{
    /// <summary>
    /// The names under which ComPortNames, the course classes and FitnessUserProfile call the
    /// natives of Module1.cs, matched to them by type and order.
    /// </summary>
    internal static unsafe class Native
    {
        internal static void* @new(ulong size) => Module1.@new(size);
        internal static void delete(void* p0, ulong size) => Module1.delete(p0, size);
        internal static void delete(void* p0) => Module1.delete(p0);

        internal static uint GxList_Count(GxList* p0) => Module1.GarXface4_GxList_Count(p0);
        internal static void GxList_Remove(GxList* p0, uint index) => Module1.GarXface4_GxList_Remove(p0, index);
        internal static void GxList_Clear(GxList* p0) => Module1.GarXface4_GxList_Clear(p0);
        internal static sbyte* GxString_CStr(ComPortName* p0) => Module1.GarXface4_ComPortName_Name_get(p0);

        internal static ComPortNameList* ComPortNameList_Construct(ComPortNameList* p0) => Module1.GarXface4_ComPortNameList_Item_get(p0);
        internal static void ComPortNameList_Destruct(ComPortNameList* p0) => Module1.GarXface4_ComPortNameList_Clear(p0);
        internal static void ComPortNameList_Refresh(ComPortNameList* p0) => Module1.GarXface4_ComPortNameList_Destroy(p0);
        internal static ComPortName* ComPortNameList_Item(ComPortNameList* p0, uint index) => Module1.GarXface4_ComPortNameList_Get(p0, index);

        internal static Course* Course_Construct(Course* p0) => Module1.GarXface4_Course_operator_n2d_(p0);
        internal static void Course_Destruct(Course* p0) => Module1.GarXface4_Course_CopyFrom(p0);
        internal static void Xface_SetCourseIndex(Course* p0, uint value) => Module1.GarXface4_Course_Destroy(p0, value);
        internal static uint Xface_GetCourseIndex(Course* p0) => Module1.GarXface4_Course_CoursePointCount(p0);
        internal static void Xface_SetCourseName(Course* p0, sbyte* value) => Module1.GarXface4_Course_Name_set(p0, value);
        internal static sbyte* Xface_GetCourseName(Course* p0) => Module1.GarXface4_Course_Name_get(p0);
        internal static uint Xface_GetCourseTrackIndex(Course* p0) => Module1.GarXface4_Course_WaypointCount(p0);

        internal static CourseLimits* CourseLimits_Construct(CourseLimits* p0) => Module1.GarXface4_CourseLimits_operator_n2d_(p0);
        internal static void CourseLimits_Destruct(CourseLimits* p0) => Module1.GarXface4_CourseLimits_CopyFrom(p0);
        internal static void CourseLimits_CopyTo(CourseLimits* to, CourseLimits* from) => Module1.GarXface4_GxObject_GxAssign((GxObject*)to, (GxObject*)from);
        internal static uint CourseLimits_MaxCourses(CourseLimits* p0) => Module1.GarXface4_CourseLimits_MaxCourses_get(p0);
        internal static uint CourseLimits_MaxCoursePoints(CourseLimits* p0) => Module1.GarXface4_CourseLimits_MaxCoursePoints_get(p0);
        internal static uint CourseLimits_MaxCourseLaps(CourseLimits* p0) => Module1.GarXface4_CourseLimits_MaxCourseLaps_get(p0);
        internal static uint CourseLimits_MaxCourseTrackPoints(CourseLimits* p0) => Module1.GarXface4_GpsDeviceLimits_MaxCourseNameLength_get(p0);

        internal static CoursePoint* CoursePoint_Construct(CoursePoint* p0) => Module1.GarXface4_CoursePoint_operator_n2d_(p0);
        internal static void CoursePoint_Destruct(CoursePoint* p0) => Module1.GarXface4_CoursePoint_CopyFrom(p0);
        internal static void CoursePoint_CopyTo(CoursePoint* to, CoursePoint* from) => Module1.GarXface4_GxObject_GxAssign((GxObject*)to, (GxObject*)from);
        internal static void Xface_SetCoursePointName(CoursePoint* p0, sbyte* value) => Module1.GarXface4_CoursePoint_Name_set(p0, value);
        internal static sbyte* Xface_GetCoursePointName(CoursePoint* p0) => Module1.GarXface4_CoursePoint_Name_get(p0);
        internal static uint Xface_GetCoursePointTrackPointTime(CoursePoint* p0) => Module1.GarXface4_CoursePoint_Time_get(p0);
        internal static void Xface_SetCoursePointTrackPointTime(CoursePoint* p0, uint value) => Module1.GarXface4_CoursePoint_Time_set(p0, value);
        internal static uint Xface_GetCoursePointCourseIndex(CoursePoint* p0) => Module1.GarXface4_CoursePoint_Position_get(p0);
        internal static void Xface_SetCoursePointCourseIndex(CoursePoint* p0, uint value) => Module1.GarXface4_CoursePoint_Position_set(p0, value);
        internal static CoursePoint.CoursePointTypes Xface_GetCoursePointType(CoursePoint* p0) => Module1.GarXface4_CoursePoint_Type_get(p0);
        internal static void Xface_SetCoursePointType(CoursePoint* p0, CoursePoint.CoursePointTypes value) => Module1.GarXface4_CoursePoint_Type_set(p0, value);

        internal static CoursePoint* CoursePointList_Add(CoursePointList* p0, CoursePoint* item) => Module1.GarXface4_CoursePointList_Back(p0, item);
        internal static CoursePoint* CoursePointList_Insert(CoursePointList* p0, uint index, CoursePoint* item) => Module1.GarXface4_CoursePointList_Insert(p0, index, item);
        internal static CoursePoint* CoursePointList_Item(CoursePointList* p0, uint index) => Module1.GarXface4_CoursePointList_Get(p0, index);
        internal static Course* CourseList_Add(CourseList* p0, Course* item) => Module1.GarXface4_CourseList_Back(p0, item);
        internal static Course* CourseList_Insert(CourseList* p0, uint index, Course* item) => Module1.GarXface4_CourseList_Insert(p0, index, item);
        internal static Course* CourseList_Item(CourseList* p0, uint index) => Module1.GarXface4_CourseList_Get(p0, index);

        internal static FitnessUserProfile* FitnessUserProfile_Construct(FitnessUserProfile* p0) => Module1.GarXface4_FitnessUserProfile_Copy(p0);
        internal static void FitnessUserProfile_Destruct(FitnessUserProfile* p0) => Module1.GarXface4_FitnessUserProfile_Destroy(p0);
        internal static FitnessUserProfile* FitnessUserProfile_CopyTo(FitnessUserProfile* to, FitnessUserProfile* from) => Module1.GarXface4_FitnessUserProfile_Insert(to, from);
        internal static void FitnessUserProfile_SetUsersWeight(FitnessUserProfile* p0, float value) => Module1.GarXface4_FitnessUserProfile_RestingHeartRate_set(p0, value);
        internal static void FitnessUserProfile_SetBirthDay(FitnessUserProfile* p0, uint value) => Module1.GarXface4_FitnessUserProfile_Weight_set(p0, value);
        internal static void FitnessUserProfile_SetBirthMonth(FitnessUserProfile* p0, uint value) => Module1.GarXface4_FitnessUserProfile_BirthdayDays_set(p0, value);
        internal static void FitnessUserProfile_SetBirthYear(FitnessUserProfile* p0, uint value) => Module1.GarXface4_FitnessUserProfile_Height_set(p0, value);
        internal static void FitnessUserProfile_SetGender(FitnessUserProfile* p0, FitnessUserProfile.GenderTypes value) => Module1.GarXface4_FitnessUserProfile_Gender_set(p0, value);
        internal static float FitnessUserProfile_UsersWeight(FitnessUserProfile* p0) => Module1.GarXface4_FitnessUserProfile_RestingHeartRate_get(p0);
        internal static uint FitnessUserProfile_BirthDay(FitnessUserProfile* p0) => Module1.GarXface4_FitnessUserProfile_BirthdayDays_get(p0);
        internal static uint FitnessUserProfile_BirthMonth(FitnessUserProfile* p0) => Module1.GarXface4_FitnessUserProfile_ActivityCount_get(p0);
        internal static uint FitnessUserProfile_BirthYear(FitnessUserProfile* p0) => Module1.GarXface4_FitnessUserProfile_SpeedZonesCount_get(p0);

        internal static FitnessUserProfile.Activity* FitnessUserProfile_Activity_Construct(FitnessUserProfile.Activity* p0) => Module1.GarXface4_FitnessUserProfile_Activity_Copy(p0);
        internal static void FitnessUserProfile_Activity_Destruct(FitnessUserProfile.Activity* p0) => Module1.GarXface4_FitnessUserProfile_Activity_Destroy(p0);
        internal static void FitnessUserProfile_Activity_SetMaxHeartRate(FitnessUserProfile.Activity* p0, float value) => Module1.GarXface4_FitnessUserProfile_Activity_MaxHeartRate_set(p0, value);
        internal static void FitnessUserProfile_Activity_SetActivityGearWeight(FitnessUserProfile.Activity* p0, float value) => Module1.GarXface4_FitnessUserProfile_Activity_LastMet_set(p0, value);
        internal static float FitnessUserProfile_Activity_ActivityGearWeight(FitnessUserProfile.Activity* p0) => Module1.GarXface4_FitnessUserProfile_Activity_GetFto(p0);
        internal static float FitnessUserProfile_Activity_MaxHeartRate(FitnessUserProfile.Activity* p0) => Module1.GarXface4_FitnessUserProfile_Activity_MaxHeartRate_get(p0);

        internal static FitnessUserProfile.Activity.SpeedZone* FitnessUserProfile_Activity_SpeedZone_Construct(FitnessUserProfile.Activity.SpeedZone* p0) => Module1.GarXface4_FitnessUserProfile_Activity_SpeedZone_Copy(p0);
        internal static void FitnessUserProfile_Activity_SpeedZone_Destruct(FitnessUserProfile.Activity.SpeedZone* p0) => Module1.GarXface4_FitnessUserProfile_Activity_SpeedZone_Destroy(p0);
        internal static void FitnessUserProfile_Activity_SpeedZone_SetHighSpeed(FitnessUserProfile.Activity.SpeedZone* p0, float value) => Module1.GarXface4_FitnessUserProfile_Activity_SpeedZone_High_set(p0, value);
        internal static void FitnessUserProfile_Activity_SpeedZone_SetLowSpeed(FitnessUserProfile.Activity.SpeedZone* p0, float value) => Module1.GarXface4_FitnessUserProfile_Activity_SpeedZone_Low_set(p0, value);
        internal static void FitnessUserProfile_Activity_SpeedZone_SetName(FitnessUserProfile.Activity.SpeedZone* p0, sbyte* value) => Module1.GarXface4_FitnessUserProfile_Activity_SpeedZone_Name_set(p0, value);
        internal static float FitnessUserProfile_Activity_SpeedZone_HighSpeed(FitnessUserProfile.Activity.SpeedZone* p0) => Module1.GarXface4_FitnessUserProfile_Activity_SpeedZone_High_get(p0);
        internal static float FitnessUserProfile_Activity_SpeedZone_LowSpeed(FitnessUserProfile.Activity.SpeedZone* p0) => Module1.GarXface4_FitnessUserProfile_Activity_SpeedZone_Low_get(p0);
        internal static sbyte* FitnessUserProfile_Activity_SpeedZone_Name(FitnessUserProfile.Activity.SpeedZone* p0) => Module1.GarXface4_FitnessUserProfile_Activity_SpeedZone_Name_get(p0);

        internal static FitnessUserProfile.Activity.HeartRateZone* FitnessUserProfile_Activity_HeartRateZone_Construct(FitnessUserProfile.Activity.HeartRateZone* p0) => Module1.GarXface4_FitnessUserProfile_Activity_HeartRateZone_Copy(p0);
        internal static void FitnessUserProfile_Activity_HeartRateZone_SetHighHeartRate(FitnessUserProfile.Activity.HeartRateZone* p0, uint value) => Module1.GarXface4_FitnessUserProfile_Activity_HeartRateZone_High_set(p0, value);
        internal static void FitnessUserProfile_Activity_HeartRateZone_SetLowHeartRate(FitnessUserProfile.Activity.HeartRateZone* p0, uint value) => Module1.GarXface4_FitnessUserProfile_Activity_HeartRateZone_Low_set(p0, value);
        internal static uint FitnessUserProfile_Activity_HeartRateZone_HighHeartRate(FitnessUserProfile.Activity.HeartRateZone* p0) => Module1.GarXface4_FitnessUserProfile_Activity_HeartRateZone_High_get(p0);
        internal static uint FitnessUserProfile_Activity_HeartRateZone_LowHeartRate(FitnessUserProfile.Activity.HeartRateZone* p0) => Module1.GarXface4_FitnessUserProfile_Activity_HeartRateZone_Low_get(p0);
    }
}
