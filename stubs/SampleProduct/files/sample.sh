#!/bin/sh
# The sample product's program: each start appends the date to started.log beside it.
date >> "$(dirname "$0")/started.log"
