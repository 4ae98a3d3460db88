internal struct __std_exception_data
{
}
