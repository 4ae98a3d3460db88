internal struct _s__ThrowInfo
{
}
