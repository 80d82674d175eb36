namespace Com.Valdefen.Brandboost
{
}
