internal struct _EXCEPTION_POINTERS
{
}
