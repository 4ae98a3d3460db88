internal enum __scrt_native_startup_state
{
    uninitialized
}
